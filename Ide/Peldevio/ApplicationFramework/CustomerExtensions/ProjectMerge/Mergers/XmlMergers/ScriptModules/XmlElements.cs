using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ScriptModules
{
    /// <summary>
    /// The names a script module's designer file is read by: the object element as the serializer
    /// writes it (SerializerConstants), the type attribute under the root's namespace ("Type", as the
    /// merge's other extractors and the project converters read it) and the extension mark, the
    /// project GUID attribute the extension identifier reads.
    /// </summary>
    internal static class XmlElements
    {
        public const string ObjectOf = SerializerConstants.ObjectElementName;
        public const string ObjectType = "Type";
        public static readonly string ExtensionScreenIdentifierAttributeName = XmlExtensionIdentifierGuid.ProjectGuidPropertyName;
    }
}
