namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for Encryption service.
    /// </summary>
    public interface IEncryptionService
    {
        /// <summary>
        /// Obfuscate a string.
        /// </summary>
        /// <param name="stringToObfuscate">String to be obfuscated.</param>
        /// <param name="iv">Byte array used to initialize the ecryption.</param>
        /// <returns>Obfuscated string.</returns>
        string Obfuscate(string stringToObfuscate, byte[] iv);

        /// <summary>
        /// DeObfuscate a string.
        /// </summary>
        /// <param name="stringToDeobfuscate">String to be deobfuscated.</param>
        /// <param name="iv">Byte array used to initalize the encryption.</param>
        /// <returns>Deobfuscated string.</returns>
        string Deobfuscate(string stringToDeobfuscate, byte[] iv);

        /// <summary>
        /// Convert a string into a salted hash.
        /// </summary>
        /// <param name="stringToHash">String to be salted and hashed.</param>
        /// <returns>A salted hashed string.</returns>
        string SaltedHash(string stringToHash);

        /// <summary>
        /// Validates a salted hash with a string
        /// </summary>
        /// <param name="hashedString">The string hash, with salt</param>
        /// <param name="stringToValidate">The string to be validated against the string hash given</param>
        /// <returns>true if hash validates</returns>
        bool ValidateSaltedHash(string hashedString, string stringToValidate);
    }
}
