/*
 * Converts between the EXPORTBYTES creature buffer and its compressed form for sending, using
 * Ionic's raw DeflateStream. The header and checksum bytes around the deflate data are added or
 * skipped by hand. CompressBytes lays out an optional CHIRP_HEADER byte, the two ZLIB_HEADER
 * bytes, the deflate data and a four-byte Adler-32 checksum. DecompressBytes strips the optional
 * first byte and the two header bytes before inflating.
 */
using System.IO;
using Ionic.Zlib;
using UnityEngine;
using System;

public static class ChirpZLib
{
    private const byte CHIRP_HEADER = 32;
    private const byte ZLIB_HEADER_1 = 56;
    private const byte ZLIB_HEADER_2 = 141;

    /// <summary>
    /// An empty array throws at bytes[0], which the scene controller's catch reports as a failure;
    /// at most EXPORTBYTES bytes are inflated, and the trailing checksum is not examined.
    /// </summary>
    public static byte[] DecompressBytes(byte[] bytes)
    {
        // The leading byte is removed only when it equals CHIRP_HEADER, so output made with or
        // without prependChirpHeader both decode.
        if (bytes[0] == CHIRP_HEADER)
            bytes = RemoveHeaderByte(bytes);

        Debug.Log("Reading chirp array into memorystream.");
        MemoryStream compressedStream = new MemoryStream(bytes);

        // This is dumb: the first two bytes contain the compression/encoding headers: take them out of the stream manually :|
        Debug.Log("Decompressing stream.");
        compressedStream.ReadByte();
        compressedStream.ReadByte();

        DeflateStream decompressor = new DeflateStream(compressedStream, CompressionMode.Decompress);
        Debug.Log("Stream decompressed, via " + decompressor.Strategy + " ... loading into byte array");
        var result = new BinaryReader(decompressor).ReadBytes(ChirpWriter.EXPORTBYTES);
        decompressor.Close();
        compressedStream.Close();
        return result;
    }

    public static byte[] CompressBytes(byte[] bytes, bool prependChirpHeader = true)
    {
        var resultHeaderLength = prependChirpHeader ? 3 : 2; //'3' is Ionic headers + 1 empty byte that Chirp expects, '2' is just the Ionic headers
        byte[] compressedBytes = new byte[ChirpWriter.EXPORTBYTES + resultHeaderLength + 4]; // last 4 bytes are Adler 32 checksum of original buffer
        if (prependChirpHeader)
        {
            compressedBytes[0] = CHIRP_HEADER;
            compressedBytes[1] = ZLIB_HEADER_1;
            compressedBytes[2] = ZLIB_HEADER_2;
        }
        else
        {
            compressedBytes[0] = ZLIB_HEADER_1;
            compressedBytes[1] = ZLIB_HEADER_2;
        }

        // Stream setup
        MemoryStream decompressed = new MemoryStream(bytes);
        DeflateStream compressor = new DeflateStream(decompressed, CompressionMode.Compress);
        BinaryReader reader = new BinaryReader(compressor);

        // Reading from a compress-mode DeflateStream yields compressed output, placed right after
        // the header bytes.
        var readBytes = reader.Read(compressedBytes, resultHeaderLength, ChirpWriter.EXPORTBYTES);
        // For example, 40 compressed bytes with the chirp header give 40 + 3 + 4 = 47 bytes.
        var usedLength = readBytes + resultHeaderLength + 4;

        // Write Checksum to last 4 bytes
        uint adler = Adler.Adler32(1, bytes, 0, bytes.Length);

        byte[] resultBytes = new byte[usedLength];
        Array.Copy(compressedBytes, resultBytes, usedLength);

        // The checksum covers the uncompressed input, starts from a seed of 1, and is stored most
        // significant byte first.
        resultBytes[usedLength - 4] = (byte)((adler >> 24) & 0xFF);
        resultBytes[usedLength - 3] = (byte)((adler >> 16) & 0xFF);
        resultBytes[usedLength - 2] = (byte)((adler >> 8) & 0xFF);
        resultBytes[usedLength - 1] = (byte)(adler & 0xFF);

        reader.Close();
        compressor.Close();
        decompressed.Close();

        return resultBytes;
    }

    private static byte[] RemoveHeaderByte(byte[] bytes)
    {
        var result = new byte[bytes.Length-1];
        for (int i = 1; i < bytes.Length; i++) {
            result[i-1] = bytes[i];
        }
        return result;
    }
}
