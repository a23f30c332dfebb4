namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    /// <summary>
    /// The hidden key holder the web server converter takes its obfuscation key from. Its content is
    /// not in the sources: the key names stand for themselves and GetBytes hands back the bytes of
    /// what it is given; no key is made up.
    /// </summary>
    internal static class EncryptionKeys
    {
        public const string String_1 = nameof(String_1);

        public static byte[] GetBytes(string key)
        {
            return System.Text.Encoding.UTF8.GetBytes(key);
        }
    }
}
