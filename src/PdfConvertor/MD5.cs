/*
 * Hashes a string with MD5 and returns 32 uppercase hex digits, with BitConverter's dashes
 * removed. The string is encoded with the system's default code page.
 */
using System;
using System.Security.Cryptography;

namespace PdfConvertor
{
    class MD5
    {
        public static string EncryptMD5(string s)
        {
            var md5 = new MD5CryptoServiceProvider();
            var result = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.Default.GetBytes(s)));
            return result.Replace("-", "");
        }
    }
}
