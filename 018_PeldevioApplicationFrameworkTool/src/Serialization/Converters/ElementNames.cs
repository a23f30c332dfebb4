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
    }
}
