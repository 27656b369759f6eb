/*
 * Returns the MD5 of a file's bytes as uppercase hex with no dashes; FileShare.ReadWrite lets it
 * read a file another process still has open for writing.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace JalviLor.Utils;

public class Hasher
{
    public static string GetMD5Hash(string filepath)
    {
        using (var md5 = MD5.Create())
        {
            using (var fileStream = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {

                return BitConverter.ToString(md5.ComputeHash(fileStream)).Replace("-", string.Empty);
            }
        }
    }
}
