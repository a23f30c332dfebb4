/*
 * Hashes a string with MD5 and returns the digest as hexadecimal text.
 */
using System.Security.Cryptography;
using System.Text;

namespace TransferGUI.Utilities
{
    public static class Md5Helper
    {
        public static string CalculateMd5Hash(string input)
        {
            StringBuilder sb;
            // Encoding.ASCII turns non-ASCII characters into '?', so different inputs of that kind
            // can hash alike.
            var inputBytes = Encoding.ASCII.GetBytes(input);
            byte[] hash;
            int i;
            MD5 md5Hash = MD5.Create();
            hash = md5Hash.ComputeHash(inputBytes);
            sb = new StringBuilder();
            for (i = 0; i < hash.Length; i++)
            {
                // X2 writes two uppercase hex digits per byte, which gives a 32-character result.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
