namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element names of the older designer's offset and gain; no code in the repository shows
    /// them, so each stands for its own member name.
    /// </summary>
    internal static class OffsetGainV300XmlTags
    {
        public const string NablaOffsetGain = "NablaOffsetGain";
    }

    /// <summary>
    /// The value name an offset or gain tag's data connection is read under.
    /// </summary>
    internal static class V300TagNames
    {
        public const string GlobalTagNameV300 = "GlobalTagNameV300";
    }
}
