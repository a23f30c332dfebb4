namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Element names of the XAML files the converters read.
    /// </summary>
    public static class XamlConstants
    {
        /// <summary>
        /// Root element of a resource dictionary file.
        /// </summary>
        public const string ResourceDictionary = "ResourceDictionary";
    }
}
