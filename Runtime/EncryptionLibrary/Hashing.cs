using System;
using System.Security.Cryptography;

namespace EncryptionLibrary
{
    /// <summary>
    /// Salted password hashes: PBKDF2 with SHA-256 over a random 16-byte salt, stored as Base64 of
    /// the salt followed by the 32-byte hash (48 bytes).
    /// </summary>
    public static class Hashing
    {
        private const int SaltLength = 16;
        private const int HashLength = 32;
        private const int Iterations = 10000;

        public static string SaltedHash(string text)
        {
            byte[] salt = new byte[SaltLength];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            byte[] result = new byte[SaltLength + HashLength];
            Buffer.BlockCopy(salt, 0, result, 0, SaltLength);
            Buffer.BlockCopy(Hash(text, salt), 0, result, SaltLength, HashLength);
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// True when the text hashes, with the salt stored in the hashed string, to the same hash.
        /// </summary>
        public static bool ValidateSaltedHash(string hashedString, string text)
        {
            byte[] stored;
            try
            {
                stored = Convert.FromBase64String(hashedString ?? string.Empty);
            }
            catch (FormatException)
            {
                return false;
            }

            if (stored.Length != SaltLength + HashLength)
            {
                return false;
            }

            byte[] salt = new byte[SaltLength];
            Buffer.BlockCopy(stored, 0, salt, 0, SaltLength);
            byte[] hash = Hash(text, salt);

            int difference = 0;
            for (int i = 0; i < HashLength; i++)
            {
                difference |= hash[i] ^ stored[SaltLength + i];
            }

            return difference == 0;
        }

        private static byte[] Hash(string text, byte[] salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(text ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256))
            {
                return pbkdf2.GetBytes(HashLength);
            }
        }
    }
}
