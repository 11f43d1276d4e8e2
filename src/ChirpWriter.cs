/*
 * Packs a CreatureRecipe into a fixed-size, bit-packed byte buffer for sending. The constructor
 * loads three setting lists and gives each creature parameter its storage width. It counts
 * positions from the end of the chirp header. WriteByteBuffer first runs every parameter's
 * CalculateBitsNeeded with a shared CRC to get a signature. It then writes the chirp header and
 * the params header, where Processor settings take that signature, and finally each parameter's
 * value relative to its minimum. Bits are packed least significant first by writeBitsToBuffer,
 * strings are byte-aligned, and GetBytes or WriteBinaryFile either keep the whole EXPORTBYTES
 * buffer or trim it to the bytes actually used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ChirpWriter
{
    /// <summary>
    /// Size in bytes of every buffer this class allocates, and the most bytes ChirpZLib inflates or
    /// emits as compressed data.
    /// </summary>
    public const int EXPORTBYTES = 252;

    private ChirpHeaderSettingList _chirpheaderlist;
    private ChirpHeaderSettingList _paramsheaderlist;
    private ChirpParameterSettingsList _paramslist;

    public ChirpWriter()
    {
        _chirpheaderlist = new ChirpHeaderSettingList(ChirpHeaderSettingList.HeaderType.Chirp);
        _paramsheaderlist = new ChirpHeaderSettingList(ChirpHeaderSettingList.HeaderType.Params);
        _paramslist = new ChirpParameterSettingsList();

        // Each parameter is handed the running bit position, starting after the summed chirp
        // header widths; storageBits is read only after CalculateBitsNeeded, so that call must
        // come first.
        var currBit = 0;
        foreach (var setting in _chirpheaderlist)
            currBit += setting.BitLength;

        foreach (var param in _paramslist)
        {
            param.CalculateBitsNeeded(currBit);
            currBit += param.storageBits;
        }
    }

    /// <summary>
    /// Returns false instead of throwing when encoding or file I/O fails, only logging the
    /// exception; FileMode.Create replaces any existing file.
    /// </summary>
    public bool WriteBinaryFile(string fileName, CreatureRecipe creatureRecipe, bool paddedForExport = true)
    {
        var success = false;
        byte[] buffer = new byte[EXPORTBYTES];
        try
        {
            var bitLength = WriteByteBuffer(buffer, creatureRecipe);
            var exportLength = paddedForExport ? EXPORTBYTES : bitLength / 8 + //bitLength -1 is the last used bit; dividing gives us the index of the first GByte
                                 (bitLength % 8 == 0 ? 0 : 1); //if bitLength%8 is not 0, then we need 1 more byte to describe the rest of the chunk
            using (var writeFile = new FileStream(fileName, FileMode.Create))
            {
                using (var writer = new BinaryWriter(writeFile))
                {
                    writer.Write(buffer, 0, exportLength);
                }
            }

            success = true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return success;
    }

    /// <summary>
    /// Padded output is the whole buffer with its unwritten tail left as allocated zeroes; unpadded
    /// output is a copy of just the used prefix.
    /// </summary>
    public byte[] GetBytes(CreatureRecipe creatureRecipe, bool paddedForExport = true)
    {
        byte[] buffer = new byte[EXPORTBYTES];
        var bitLength = WriteByteBuffer(buffer, creatureRecipe);
        if (paddedForExport)
            return buffer;

        // Rounds the bit count up to whole bytes: 1003 bits give 125 + 1 = 126 bytes, while 1000
        // bits give exactly 125.
        var exportLength = bitLength / 8 + (bitLength % 8 == 0 ? 0 : 1);
        var result = new byte[exportLength];
        Array.Copy(buffer, result, exportLength);
        return result;
    }

    /// <summary>
    /// Returns the total number of bits written, which callers use to trim the buffer; the buffer
    /// must be long enough for them, since writing past its end throws.
    /// </summary>
    public int WriteByteBuffer(byte[] buffer, CreatureRecipe creatureRecipe)
    {
        //Give each variable their encoded data, due to the necessity to measure Sig alignment
        // it is necessary to try writing out parameters twice.
        ChirpCRC crc = new ChirpCRC(1);
        var initialSignatures = new Dictionary<string, object>();

        var bitOffset = 0;
        var fieldValueInt = 0;
        var fieldValueStr = "";


        var chirpRecReflection = typeof(CreatureRecipe);


        // Step 1: use the parameters list to calculate signature.

        bitOffset = _paramsheaderlist.BitSize;

        foreach (var parameter in _paramslist)
        {
            // Each call returns that parameter's bit width, so bitOffset walks across the
            // parameter area from the params header size while the same crc is passed to every
            // parameter.
            bitOffset += parameter.CalculateBitsNeeded(bitOffset, crc);
        }



        // Stored under "Signature" so a Processor setting with that Name picks it up below; a
        // Processor setting with any other Name falls back to its Default.
        initialSignatures.Add("Signature", crc.Value);

        // Step 2: fill in the chirp header values

        bitOffset = 0;
        // The headers are written only after step 1 because their Processor values depend on the
        // signature computed there.
        foreach (var setting in _chirpheaderlist)
        {
            switch (setting.Source)
            {
                case ChirpHeaderSettingList.SettingSource.Recipe:

                    // Recipe values are found by the setting's Name, first as a public field and
                    // then as a property; a name matching neither throws and aborts the whole
                    // write.
                    if (setting.Type == typeof(int) || (setting.Type.IsEnum))
                    {
                        var fRef = chirpRecReflection.GetField(setting.Name);
                        if (fRef != null)
                        {
                            fieldValueInt = (int)fRef.GetValue(creatureRecipe);
                        }
                        else
                        {
                            var pRef = chirpRecReflection.GetProperty(setting.Name);
                            if (pRef == null)
                            {
                                throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
                            }
                            else
                            {
                                fieldValueInt = (int)pRef.GetValue(creatureRecipe, null);
                            }

                        }
                        // Only the low setting.BitLength bits of the value are kept.
                        writeBitsToBuffer(buffer, bitOffset, setting.BitLength, fieldValueInt);
                    }
                    else if (setting.Type == typeof(string))
                    {
                        var fRef = chirpRecReflection.GetField(setting.Name);
                        if (fRef != null)
                        {
                            fieldValueStr = (string)fRef.GetValue(creatureRecipe);
                        }
                        else
                        {
                            var pRef = chirpRecReflection.GetProperty(setting.Name);
                            if (pRef == null)
                            {
                                throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
                            }
                            else
                            {
                                fieldValueStr = (string)pRef.GetValue(creatureRecipe, null);
                            }

                        }

                        // Strings are placed by whole bytes: bitOffset / 8 rounds down, so a
                        // string setting starting at bit 20 is written from byte 2.
                        writeStringToBuffer(buffer, setting.ByteLength, bitOffset / 8, fieldValueStr);
                    }
                    break;
                case ChirpHeaderSettingList.SettingSource.Fixed:
                // Fixed and Check settings both write their Default and ignore the recipe.
                case ChirpHeaderSettingList.SettingSource.Check:
                    if (setting.Type == typeof(int) || (setting.Type.IsEnum))
                    {
                        writeBitsToBuffer(buffer, bitOffset, setting.BitLength, (int)setting.Default);
                    }
                    else if (setting.Type == typeof(string))
                    {
                        writeStringToBuffer(buffer, setting.ByteLength, bitOffset/8, (string)setting.Default);
                    }
                    break;
                case ChirpHeaderSettingList.SettingSource.Processor:

                    if (setting.Type == typeof(int) || (setting.Type.IsEnum))
                    {
                        writeBitsToBuffer(buffer, bitOffset, setting.BitLength, (initialSignatures.ContainsKey(setting.Name) ? (int)initialSignatures[setting.Name] : ((int)setting.Default)));
                    }
                    else if (setting.Type == typeof(string))
                    {
                        writeStringToBuffer(buffer, setting.ByteLength, bitOffset/8, (initialSignatures.ContainsKey(setting.Name) ? (string)initialSignatures[setting.Name] : ((string)setting.Default)));
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // bitOffset moves by BitLength for every setting, string or not, so the next one
            // starts right after this one's declared width.
            bitOffset += setting.BitLength;
        }

        // Continues at the bit where the chirp header ended, with the same per-source rules as the
        // loop above.
        foreach (var setting in _paramsheaderlist)
        {
            switch (setting.Source)
            {
                case ChirpHeaderSettingList.SettingSource.Recipe:
                    if (setting.Type == typeof(int) || (setting.Type.IsEnum))
                    {
                        var fRef = chirpRecReflection.GetField(setting.Name);
                        if (fRef != null)
                        {
                            fieldValueInt = (int)fRef.GetValue(creatureRecipe);
                        }
                        else
                        {
                            var pRef = chirpRecReflection.GetProperty(setting.Name);
                            if (pRef == null)
                            {
                                throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
                            }
                            else
                            {
                                fieldValueInt = (int)pRef.GetValue(creatureRecipe, null);
                            }

                        }
                        writeBitsToBuffer(buffer, bitOffset, setting.BitLength, fieldValueInt);
                    }
                    else if (setting.Type == typeof(string))
                    {
                        var fRef = chirpRecReflection.GetField(setting.Name);
                        if (fRef != null)
                        {
                            fieldValueStr = (string)fRef.GetValue(creatureRecipe);
                        }
                        else
                        {
                            var pRef = chirpRecReflection.GetProperty(setting.Name);
                            if (pRef == null)
                            {
                                throw new InvalidOperationException("'" + setting.Name + "' is neither a field or property of CreatureRecipe");
                            }
                            else
                            {
                                fieldValueStr = (string)pRef.GetValue(creatureRecipe, null);
                            }

                        }

                        writeStringToBuffer(buffer, setting.ByteLength, bitOffset / 8, fieldValueStr);
                    }
                    break;
                case ChirpHeaderSettingList.SettingSource.Fixed:
                case ChirpHeaderSettingList.SettingSource.Check:
                    if (setting.Type == typeof(int) || (setting.Type.IsEnum))
                    {
                        writeBitsToBuffer(buffer, bitOffset, setting.BitLength, (int)setting.Default);
                    }
                    else if (setting.Type == typeof(string))
                    {
                        writeStringToBuffer(buffer, setting.ByteLength, bitOffset / 8, (string)setting.Default);
                    }
                    break;
                case ChirpHeaderSettingList.SettingSource.Processor:
                    if (setting.Type == typeof(int) || (setting.Type.IsEnum))
                    {
                        writeBitsToBuffer(buffer, bitOffset, setting.BitLength, (initialSignatures.ContainsKey(setting.Name) ? (int)initialSignatures[setting.Name] : ((int)setting.Default)));
                    }
                    else if (setting.Type == typeof(string))
                    {
                        writeStringToBuffer(buffer, setting.ByteLength, bitOffset / 8, (initialSignatures.ContainsKey(setting.Name) ? (string)initialSignatures[setting.Name] : ((string)setting.Default)));
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            bitOffset += setting.BitLength;
        }

        CYOSPartSlot slot;
        int paramValue;
        foreach (var param in _paramslist)
        {
            // A parameter with no matching part slot is skipped without advancing bitOffset, so it
            // takes no space in the output.
            if (!CYOSPartSlotReverseLookup.GetValue(param.paramName, out slot))
            {
                Debug.LogWarning("Creature parameter " + param.paramName + " does not match a part slot.");
                continue;
            }
            paramValue = creatureRecipe.GetParameterValue(slot);
            // -1 becomes the all-ones code when the parameter allows it, so 5 storage bits give
            // 31; other values are stored relative to rangeMin, so with rangeMin 1000 a value of
            // 1033 is stored as 33.
            if (paramValue == -1 && param.maxValueEncodesNegativeOne)
                paramValue = (1 << param.storageBits) - 1; // max storage
            else
                paramValue -= param.rangeMin;

            writeBitsToBuffer(buffer, bitOffset, param.storageBits, paramValue);
            bitOffset += param.storageBits;
        }

        //Return out the number of bits written
        return bitOffset;
    }

    /// <summary>
    /// Writes exactly byteLength bytes from byteOffset: shorter encodings are padded with zero
    /// bytes, and longer ones are cut to their first byteLength bytes.
    /// </summary>
    private void writeStringToBuffer(byte[] buffer, int byteLength, int byteOffset, string str)
    {
        byte[] strBytes = ChirpHeaderSettingList.StringEncoding.GetBytes(str);
        byte[] cleanBuffer;

        if (strBytes.Length < byteLength)
        {
            cleanBuffer = new byte[byteLength];
            strBytes.CopyTo(cleanBuffer, 0);
        }
        else
            cleanBuffer = strBytes;

        for (int i = 0; i < byteLength; ++i)
            buffer[i + byteOffset] = cleanBuffer[i];
    }

    /// <summary>
    /// With the default arguments it returns a byte with the lowest count bits set: for count 3,
    /// 0xFFFF &lt;&lt; 3 is inverted and masked to 0x07, and count 8 gives 0xFF.
    /// </summary>
    private int maskBits(int count, bool low = true, bool set = true)
    {
        var pattern = low ? 0xFFFF << count : 0x00FF >> count;
        if (set) pattern = ~pattern;
        return pattern & 0x00FF;
    }

    /// <summary>
    /// Packs the low bits of value into buffer from bitOffset, least significant first, leaving the
    /// other bits of each touched byte unchanged. For bitOffset 13, 6 bits and value 45 (binary
    /// 101101), byte 1 receives the low three bits 101 in its bits 5 to 7. The value then shifts to
    /// 101, and byte 2 receives those bits in its bits 0 to 2.
    /// </summary>
    private void writeBitsToBuffer(byte[] buffer, int bitOffset, int bits, int value)
    {
        int writeByte = bitOffset / 8;
        int workingBit = bitOffset % 8;
        int bitsInFirstByte = 8 - workingBit;
        int bitsLeft = bits;
        // The test is strictly greater: when the bits exactly fill the rest of the byte, the else
        // branch writes them, bitsLeft becomes 0 and the check below returns.
        if (bitsInFirstByte > bits)
        {
            //we are not writing past the end of this byte
            buffer[writeByte] = (byte)(((value & maskBits(bits)) << workingBit) | (buffer[writeByte] & ~(maskBits(bits) << workingBit)));
            return;
        }
        else
        {
            //write the remaining bits to the buffer, possibly writing over the boundary
            buffer[writeByte] = (byte)(((value & maskBits(bitsInFirstByte)) << workingBit) | (buffer[writeByte] & ~(maskBits(bitsInFirstByte) << workingBit)));
            value >>= bitsInFirstByte;					//then scroll the value along
            bitsLeft = bits - bitsInFirstByte;			//and move to the next byte
            ++writeByte;
        }
        //while we have left over bits, dump them into the next byte
        while (bitsLeft >= 8)
        {
            // Whole middle bytes are overwritten outright, since every bit in them belongs to this
            // value.
            buffer[writeByte] = (byte)(value & 0x00FF);
            ++writeByte;
            value >>= 8;
            bitsLeft -= 8;
        }

        if (bitsLeft == 0)
            return; //all bits written
        buffer[writeByte] = (byte)((value & maskBits(bitsLeft)) | (buffer[writeByte] & ~(maskBits(bitsLeft))));  //Mask the bits to prevent overflow, erase trailing bits of original and then place the new value in
    }
}
