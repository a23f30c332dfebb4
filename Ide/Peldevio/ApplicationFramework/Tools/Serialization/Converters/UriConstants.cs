using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Namespaces and names of the project files' attributes the converters read.
    /// </summary>
    public static class UriConstants
    {
        /// <summary>
        /// The namespace the object serializer writes its attributes in (Name, type).
        /// </summary>
        public const string MetroNamespace = SerializerConstants.SerializerNamespace;

        /// <summary>
        /// The type attribute (xsi:type), as the runtime serializer reads it.
        /// </summary>
        public const string TypeAttributeName = "type";

        /// <summary>
        /// The schema instance namespace the type attribute stands in.
        /// </summary>
        public const string XmlSchemaNamespace = XamlNamespaces.Xsi;
    }
}
