/*
 * Derives a fixed username and password from the device identifier. The salted SHA-256 hash is
 * split, with its last quarter becoming the username and the rest the password. Both are generated
 * together on the first read of either property and then cached.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

//This class generates a username/password from the device identifier
//This assumes "SHA256" and "UTF8"
//It uses a salt - if not provided via constructor it uses the default one

public class DWCredentials
{
    const byte ASCIIDELETE = 0x7f;
    const byte ASCIIBACKSLASH = 0x5C;
    const byte ASCIICARET = 0x5E;
    public const string DEFAULTSALT = "<DEFAULT_SALT>";

    public string Salt { get; set; }

    SHA256 _sha256;
    string _username = string.Empty;
    string _password = string.Empty;

    // Constructors
    public DWCredentials(string salt = DEFAULTSALT)
    {
        Salt = salt;
    }
    #region - ENCODING - 
    //converts bytes to ASCII
    string bytes2ASCII(byte[] src)
    {
        // Bits are stored least significant first within each byte; for example, 0x05 gives true,
        // false, true, then five false. The six spare bits stay false so the last 7-bit group
        // never reads past the end.
        bool[] bits = new bool[src.Length * 8 + 6]; //6 extra bits so the last 7 bit group can be read
        for (int i = 0; i < src.Length; i++)  { //Convert the 8 bit array to a boolean array
            byte b = src[i];

            for (int j = 0; j < 8; j++)  {
                bits[i * 8 + j] = (b & 1) == 1;
                b >>= 1;
            }
        }

        int numBits = src.Length * 8;
        List<byte> result = new List<byte>((int)(bits.Length / 5.5));

        // Each 7-bit group is inverted, so spare padding bits become 1s. For 24 bytes, 192 bits
        // make 28 groups, and the last group holds 3 real bits and 4 padding bits.
        for (int i = 0; i < numBits; i += 7) { //Convert each group of 7 bits, inverted, to a byte

            byte b = (byte)((bits[i + 0] == false ? 0x01 : 0x00) |
                             (bits[i + 1] == false ? 0x02 : 0x00) |
                             (bits[i + 2] == false ? 0x04 : 0x00) |
                             (bits[i + 3] == false ? 0x08 : 0x00) |
                             (bits[i + 4] == false ? 0x10 : 0x00) |
                             (bits[i + 5] == false ? 0x20 : 0x00) |
                             (bits[i + 6] == false ? 0x40 : 0x00));


            // After escaping, every output byte lies between 32 and 126, so the password is
            // printable. An escaped value takes two bytes, so 24 input bytes give 28 to 56
            // characters.
            switch (b) { //^ and \ are escaped with a \, delete is written as ^?
                case ASCIICARET: 
                    result.Add(ASCIIBACKSLASH);
                    result.Add(b);
                    break;
                case ASCIIBACKSLASH:
                    result.Add(ASCIIBACKSLASH);
                    result.Add(b);
                    break;
                case ASCIIDELETE:
                    result.Add(ASCIICARET);
                    result.Add(0x3F);
                    break;
                default: if (b > 31) {
                        result.Add(b);
                    } else {    //a '^' defines special characters, i.e. control or ASCII code less than 32
                                //\n is encoded as 0x0A (hex) or ^J, for example
                        result.Add(ASCIICARET);
                        result.Add((byte)((b & 0x1f) | 0x40));  //add the encoded character - hex value of control or special ASCII
                    }
                    break;
            }
        }
        return System.Text.Encoding.ASCII.GetString(result.ToArray());
    }
    
        //converts bytes to letters and digits
        string bytes2Alnum(byte[] src)
    {
        // Q is doubled before "+" and "/" become "Qp" and "Qs", so those escapes are not doubled
        // again. The 8 username bytes give 12 Base64 characters before the one "=" is dropped.
        return Convert.ToBase64String(src).Replace("=", string.Empty)
                                          .Replace("Q", "QQ")
                                          .Replace("+", "Qp")
                                          .Replace("/", "Qs");
    }
    #endregion
    #region - HASH - 
        byte[] shaHash(string src)
    {
        if (_sha256 == null)
            _sha256 = SHA256.Create();
        // The salt goes on both sides of the input. The SHA256 instance is created once and
        // reused.
        return _sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Salt + src + Salt));
    }
    #endregion

        //generates the username and password
    void generate()
    {
        byte[] tempHash = shaHash(SystemInfo.deviceUniqueIdentifier);
        // SHA-256 yields 32 bytes, so splitAt is 8: bytes 24 to 31 form the username and bytes 0
        // to 23 the password.
        int splitAt = tempHash.Length / 4;
        byte[] outUser = new byte[splitAt];
        byte[] outPass = new byte[tempHash.Length - splitAt];
        Array.Copy(tempHash, tempHash.Length - splitAt, outUser, 0, splitAt);    //copy right
        Array.Copy (tempHash, 0, outPass, 0, tempHash.Length - splitAt);    //copy left
        _username  = "SKY"+bytes2Alnum(outUser);
        _password = bytes2ASCII(outPass);
    }

    public string Username
    {
        get {
            // An empty field means nothing has been generated yet. generate fills both fields, so
            // reading either property also fills the other.
            if (_username == string.Empty)
                generate();
            return _username;
            }
    }

    public string Password
    {
        get {
            if (_password == string.Empty)
                generate();
            return _password;
            }
    }
}
