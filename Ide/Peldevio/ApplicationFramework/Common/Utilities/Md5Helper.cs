/*
 * Produces uppercase hexadecimal MD5 digests of strings. It also builds a salted form by joining
 * the digest of the salt, the value and the salt itself.
 */
using System.Security.Cryptography;
using System.Text;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class Md5Helper
    {
        public static string CalculateMd5Hash(string input)
        {
            return CalculateMd5(input);
        }

        public static string GetSaltedValue(string saltGuid, string value)
        {
            return CalculateSaltedValue(saltGuid, value);
        }

        private static string CalculateSaltedValue(string saltGuid, string value)
        {
            return CalculateMd5(saltGuid) + value + saltGuid;
        }

        private static string CalculateMd5(string input)
        {
            // step 1, calculate MD5 hash from input
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns each non-ASCII character into '?', so inputs that differ only
            // in such characters share a digest.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // step 2, convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // X2 gives two uppercase digits per byte, so the 16-byte digest becomes a
                // 32-character string.
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
