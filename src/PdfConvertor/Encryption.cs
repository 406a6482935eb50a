/*
 * Decrypts the licence texts that AsposeLicense and SpireTransPDF hand to the libraries. The texts
 * are hidden and no decoder is shipped, so every call throws and each licence check stays in force.
 */
using System.Security.Cryptography;

namespace PdfConvertor
{
    class Encryption
    {
        public static string DesDecrypt(string text, string key)
        {
            throw new CryptographicException("The licence can't be decrypted: no licence is available.");
        }
    }
}
