namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    using EncryptionLibrary;

    internal class ObfuscationService : IObfuscationService
    {
        /// <summary>
        /// Passes the value and key straight to the library; the same key must be used wherever the
        /// result is read back.
        /// </summary>
        public string Obfuscate(string value, byte[] key)
        {
            return Obfuscator.Obfuscate(value, key);
        }
    }
}
