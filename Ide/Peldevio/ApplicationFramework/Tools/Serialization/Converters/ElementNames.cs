namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Element names of the serialized project files the converters read.
    /// </summary>
    internal static class ElementNames
    {
        /// <summary>
        /// A serialized object, as the conversion manager names it.
        /// </summary>
        public const string ObjectElementNameString = Conversion.XmlConverterManager.ObjectNodeName;

        /// <summary>
        /// A named instance element; no code shows the name, so it holds its own.
        /// </summary>
        public const string NameString = nameof(NameString);

        /// <summary>
        /// The XAML x:Name attribute, which the web server converter finds the root component by and writes back.
        /// </summary>
        public const string Name = "{http://schemas.microsoft.com/winfx/2006/xaml}Name";
    }
}
