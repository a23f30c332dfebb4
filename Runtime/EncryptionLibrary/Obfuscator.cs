using System;
using System.Security.Cryptography;
using System.Text;

namespace EncryptionLibrary
{
    /// <summary>
    /// Keeps settings such as login addresses and domains out of plain sight in the project files:
    /// AES (CBC, PKCS7) under the library's own key and the initialization vector the caller gives,
    /// written as Base64. A null or empty text stays as it is.
    /// </summary>
    public static class Obfuscator
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("EncryptionLibrary.Obfuscator"));

        public static string Obfuscate(string text, byte[] iv)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            using (var aes = CreateAes(iv))
            using (var encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Deobfuscate(string obfuscatedText, byte[] iv)
        {
            if (string.IsNullOrEmpty(obfuscatedText))
            {
                return obfuscatedText;
            }

            using (var aes = CreateAes(iv))
            using (var decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(obfuscatedText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes CreateAes(byte[] iv)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Key;
            aes.IV = iv;
            return aes;
        }
    }
}
