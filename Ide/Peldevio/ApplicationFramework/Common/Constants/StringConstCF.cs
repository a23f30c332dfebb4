namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Delimiter strings used for separated-value files.
    /// </summary>
    public static class StringConstCF
    {
        public const string Comma = ",";
        public const string Semicolon = ";";
    }
}
