/*
 * Encrypts and decrypts strings with TripleDES under the key and IV held in the static fields.
 * StringEncrypt builds a plaintext record and passes it to DataEncrypt: a 4-byte big-endian length
 * written by ItoA, one flag byte set to 1 for a null string, then the encoded text. StringDecrypt
 * runs DataDecrypt and reads the same record back with AtoI. The flag byte keeps null and the
 * empty string apart through the round trip.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace JalviLor.Utils;

public class CryptoHelper
{
    /// <summary>
    /// 24 bytes, the key length TripleDES takes for three-key use; the IV below is 8 bytes, one
    /// cipher block.
    /// </summary>
    private static readonly byte[] tdesKey = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
    private static readonly byte[] tdesIV = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

    /// <summary>
    /// Dešifruje pole bytů
    /// </summary>
    /// <param name="inStream">Pole bytů k dešifrování</param>
    /// <param name="offset">Offset ve vstupním poli</param>
    /// <param name="cryptedLen">Délka vstupního pole</param>
    /// <returns></returns>
    private static byte[] DataDecrypt(byte[] inStream, int offset, int cryptedLen)
    {
        using (var cryptoPrv = new TripleDESCryptoServiceProvider())
        {
            using (ICryptoTransform desdecrypt = cryptoPrv.CreateDecryptor(tdesKey, tdesIV))
            {
                using (MemoryStream outStream = new())
                {
                    using (CryptoStream decStream = new(outStream, desdecrypt, CryptoStreamMode.Write))
                    {
                        decStream.Write(inStream, offset, cryptedLen);
                        decStream.FlushFinalBlock();
                        // GetBuffer returns the whole backing array, which can be longer than the
                        // plaintext, so the real length has to come from the record itself, as
                        // StringDecrypt reads it.
                        return outStream.GetBuffer();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Šifrování pole bytů
    /// </summary>
    /// <param name="data">Data k zašifrování</param>
    /// <param name="offset">Offset vstupního pole</param>
    /// <param name="len">Délka vstupního pole</param>
    /// <param name="newLen">Délka zašifrovaného výstupního pole</param>
    /// <returns>MemoryStream</returns>
    private static MemoryStream DataEncrypt(byte[] data, int offset, int len, ref int newLen)
    {
        using (var cryptoPrv = new TripleDESCryptoServiceProvider())
        {
            using (MemoryStream outStream = new())
            {
                using (ICryptoTransform desencrypt = cryptoPrv.CreateEncryptor(tdesKey, tdesIV))
                {
                    using (CryptoStream encStream = new(outStream, desencrypt, CryptoStreamMode.Write))
                    {
                        encStream.Write(data, offset, len);
                        encStream.FlushFinalBlock();
                        // The stream length, not the buffer size, is the ciphertext size; with the
                        // default PKCS7 padding it is the next multiple of 8 above the input
                        // length, so 7 bytes become 8 and 8 become 16.
                        newLen = (int)outStream.Length;
                        // Wraps the buffer in a new stream so it stays readable after the using
                        // blocks dispose outStream; only the first newLen bytes are ciphertext.
                        return new MemoryStream(outStream.GetBuffer());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Šifrování řetezce
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static byte[] StringEncrypt(string text)
    {
        int newLen = 0;
        bool isNull = false;

        if (text == null)
        {
            text = "";
            isNull = true;
        }

        byte[] input = Encoding.Default.GetBytes(text);
        // Five header bytes precede the text: "ab" gives 00 00 00 02 00 'a' 'b', and null gives 00
        // 00 00 00 01.
        byte[] toCrypted = new byte[input.Length + 5];

        for (int i = 0; i < input.Length; i++)
        {
            toCrypted[i + 5] = input[i];
        }

        _ = ItoA(input.Length, ref toCrypted, 0);

        if (isNull)
        {
            toCrypted[4] = 1;
        }

        using (MemoryStream m = DataEncrypt(toCrypted, 0, toCrypted.Length, ref newLen))
        {
            toCrypted = new byte[newLen];

            for (int i = 0; i < newLen; i++)
            {
                toCrypted[i] = (byte)m.ReadByte();
            }
        }
        return toCrypted;
    }

    /// <summary>
    /// Dešifruje pole bytů
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static string StringDecrypt(byte[] bytes)
    {
        byte[] de = DataDecrypt(bytes, 0, bytes.Length);

        // The null flag is checked before the length, because a null string was encoded with
        // length 0, just like an empty one.
        if (de[4] == 1)
        {
            return null;
        }

        int len = AtoI(de);

        if (len == 0)
        {
            return "";
        }

        return Encoding.Default.GetString(de, 5, len);
    }

    /// <summary>
    /// ItoA, prevod
    /// </summary>
    /// <param name="val"></param>
    /// <param name="toArray"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private static int ItoA(int val, ref byte[] toArray, int offset)
    {
        // Writes val big-endian into the four bytes at offset and returns 4, the count written;
        // 300 becomes 00 00 01 2C, which AtoI turns back into 256 + 44 = 300.
        toArray[offset + 3] = (byte)(val & 0xff);
        val >>= 8;

        toArray[offset + 2] = (byte)(val & 0xff);
        val >>= 8;

        toArray[offset + 1] = (byte)(val & 0xff);
        val >>= 8;

        toArray[offset] = (byte)(val & 0xff);

        return 0x04;
    }

    /// <summary>
    /// AtoI, převod
    /// </summary>
    /// <param name="b"></param>
    /// <param name="offset"></param>
    /// <returns></returns>
    private static int AtoI(byte[] b, int offset = 0)
    {
        return (b[offset + 0] << 24)
            + (b[1 + offset] << 16)
            + (b[2 + offset] << 8)
            + b[3 + offset];
    }

}
