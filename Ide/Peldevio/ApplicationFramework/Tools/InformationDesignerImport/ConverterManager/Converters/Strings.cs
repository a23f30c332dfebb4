namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Characters the converters take out of the older designer's texts.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// The star a static string's text number may carry.
        /// </summary>
        public const string Star = "*";
    }
}
