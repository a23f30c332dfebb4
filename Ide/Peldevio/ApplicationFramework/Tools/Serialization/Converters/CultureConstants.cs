namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The culture marker in a localized driver's product name and the separator it stands for; no
    /// code shows either, so each holds its own name.
    /// </summary>
    internal static class CultureConstants
    {
        public const string Continuous = nameof(Continuous);
        public const string CulturesSeparator = nameof(CulturesSeparator);
    }
}
