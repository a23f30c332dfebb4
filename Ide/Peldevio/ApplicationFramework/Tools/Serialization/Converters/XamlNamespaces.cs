namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// XML namespaces of the XAML files the converters read; the URIs the XAML readers in the repository use.
    /// </summary>
    public static class XamlNamespaces
    {
        /// <summary>
        /// The XAML language namespace (x:).
        /// </summary>
        public const string X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The XML schema instance namespace (xsi:).
        /// </summary>
        public const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    }
}
