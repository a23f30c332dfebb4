/*
 * Hashes new passwords and checks a candidate password against a stored hash in one of two
 * formats, chosen only by the stored byte length. A 20-byte hash is checked by recomputing
 * PasswordHasherCF's hash of the configured salt followed by the password, then comparing the two
 * byte by byte. A 48-byte hash is turned back into its Base64 text and passed to
 * Hashing.ValidateSaltedHash. New hashes come from Hashing.SaltedHash, and its Base64 result is
 * stored as raw bytes. NeedsMigration and GetHashFormat use the same length test, so a stored hash
 * of any other length fails validation and is reported as unknown.
 */
using System;
using EncryptionLibrary;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Implementation of IPasswordHashingService supporting:
    /// - Legacy format (20 bytes, SHA1 raw hash) - backward compatible
    /// - Current format (48 bytes, salted hash)
    /// </summary>
    public sealed class PasswordHashingService : IPasswordHashingService
    {
        private readonly PasswordHasherCF passwordHasher;
        private readonly string salt;
        
        // 20 bytes = SHA1 raw hash
        private const int LegacyHashLength = 20;
        
        // 48 bytes = salted hash
        private const int Base64HashLength = 48;

        private static readonly log4net.ILog log = 
            log4net.LogManager.GetLogger(typeof(PasswordHashingService));

        public PasswordHashingService(PasswordHasherCF passwordHasher, string salt)
        {
            this.passwordHasher = passwordHasher ?? throw new ArgumentNullException(nameof(passwordHasher));
            this.salt = salt ?? throw new ArgumentNullException(nameof(salt));
        }
        
        private bool ValidateLegacyHash(string password, byte[] storedHash)
        {
            byte[] computedHash = passwordHasher.GetPasswordHash(password, salt);
            return passwordHasher.CompareByteArrays(storedHash, computedHash);
        }
        
        private bool ValidatePasswordInBase64Format(string password, byte[] storedHash)
        {
            // Reverses the Base64 decoding done in HashPassword, so bytes stored by that path
            // reach ValidateSaltedHash as the same text that SaltedHash produced.
            string base64Hash = Convert.ToBase64String(storedHash);
            return Hashing.ValidateSaltedHash(base64Hash, password);
        }

        byte[] IPasswordHashingService.HashPassword(string password)
        {
            string saltedHash = Hashing.SaltedHash(password);
            return Convert.FromBase64String(saltedHash);
        }

        bool IPasswordHashingService.ValidatePassword(string password, byte[] storedHash)
        {
            // A missing or empty hash never validates, so a user with no stored hash matches no
            // password, not even an empty one.
            if (storedHash == null || storedHash.Length == 0)
            {
                return false;
            }

            if (storedHash.Length == LegacyHashLength)
            {
                return ValidateLegacyHash(password, storedHash);
            }

            if (storedHash.Length == Base64HashLength)
            {
                return ValidatePasswordInBase64Format(password, storedHash);
            }

            // Lengths other than 20 or 48 are logged and rejected rather than tried against either
            // format.
            log.ErrorFormat("Unrecognized password hash length: {0} bytes. Expected {1} or {2} bytes.", 
                storedHash.Length, LegacyHashLength, Base64HashLength);
            return false;
        }

        bool IPasswordHashingService.NeedsMigration(byte[] storedHash)
        {
            // Only the 20-byte form is flagged; null, 48-byte and unknown lengths all return
            // false.
            return storedHash != null && storedHash.Length == LegacyHashLength;
        }

        string IPasswordHashingService.GetHashFormat(byte[] storedHash)
        {
            if (storedHash == null)
            {
                return "Password hash does not exist";
            }
            
            if (storedHash.Length == LegacyHashLength)
            {
                return "Legacy format (SHA1 raw hash, 20 bytes)";
            }
            
            if (storedHash.Length == Base64HashLength)
            {
                return "Current format (Base64 encoded salted hash, 48 bytes)";
            }
            
            return $"Unknown format ({storedHash.Length} bytes)";
        }
    }
}
