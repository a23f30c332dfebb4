using System;
using System.IO;
using System.Security.Cryptography;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Guards the project's symbols archive against changes after the build: the build writes the archive's
    /// MD5 hash beside it, and the runtime loads the archive only while its hash still matches.
    /// </summary>
    public static class SymbolsZipFileTamperProtection
    {
        /// <summary>
        /// Writes the hash of the archive at <paramref name="zipFilePath"/> to <paramref name="verificationFilePath"/>.
        /// </summary>
        public static void CreateEncryptedMd5(string zipFilePath, string verificationFilePath)
        {
            File.WriteAllText(verificationFilePath, ComputeHash(zipFilePath));
        }

        /// <summary>
        /// True when the archive's hash is the one written for it; false when the archive or its
        /// verification file is missing or the archive was changed.
        /// </summary>
        public static bool VerifySymbolFile(string zipFilePath, string verificationFilePath)
        {
            if (!File.Exists(zipFilePath) || !File.Exists(verificationFilePath))
            {
                return false;
            }

            return string.Equals(File.ReadAllText(verificationFilePath).Trim(), ComputeHash(zipFilePath), StringComparison.Ordinal);
        }

        private static string ComputeHash(string filePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return Convert.ToBase64String(md5.ComputeHash(stream));
            }
        }
    }
}
