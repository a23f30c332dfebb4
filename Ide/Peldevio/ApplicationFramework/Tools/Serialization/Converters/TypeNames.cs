namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Attribute names of the serialized objects' types the converters read.
    /// </summary>
    internal static class TypeNames
    {
        /// <summary>
        /// The attribute holding an object's type symbol string.
        /// </summary>
        public const string TypeNameAlternateXName = nameof(TypeNameAlternateXName);

        /// <summary>
        /// The type attribute of a serialized object, as the conversion manager reads it.
        /// </summary>
        public static readonly string TypeNameAttributeXName = Conversion.XmlConverterManager.TypeAttributeName;
    }
}
