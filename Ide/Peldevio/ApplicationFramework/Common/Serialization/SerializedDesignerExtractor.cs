/*
 * Reads and edits the serialized main object of a designer file, which is the first child element
 * under the XML root. Each public method loads a fresh XDocument through the loader that the
 * injected factory provides, so nothing is cached between calls. Reads go through
 * GetMainObjectAttribute. A rename changes that attribute in memory and then writes the whole
 * document back to the same path.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public class SerializedDesignerExtractor : ISerializedDesignerExtractor
    {
        private readonly IObjectSerializerFactoryIde _objectSerializerFactory;

        public SerializedDesignerExtractor(IObjectSerializerFactoryIde objectSerializerFactory)
        {
            _objectSerializerFactory = objectSerializerFactory;
        }

        public Type DeserializeType(string fileName)
        {
            // The explicit XAttribute-to-string cast yields null when the attribute is missing, so
            // a missing or empty type attribute makes the method return null.
            var typeName = (string)GetMainObjectAttribute(Load(fileName), SerializedObjectNodes.TypeAttributeName);
            if (string.IsNullOrEmpty(typeName))
                return null;

            // FindType is tried first, and GetTypeByFullname is tried only if FindType returns
            // null.
            return TypeHelper.FindType(typeName) ?? TypeHelper.GetTypeByFullname(typeName);
        }

        public string GetNameInDesignerFile(string filePath)
        {
            return (string)GetMainObjectAttribute(Load(filePath), SerializedObjectNodes.NameAttributeName);
        }

        public void SetNameInDesignerFile(string name, string filePath)
        {
            var document = Load(filePath);
            var nameAttribute = GetMainObjectAttribute(document, SerializedObjectNodes.NameAttributeName);
            // A file with no root, no child element or no name attribute is left untouched.
            if (nameAttribute == null)
                return;

            nameAttribute.Value = name;
            // The document is saved with XDocument.Save rather than through the loader, so the
            // whole file is rewritten even though only one attribute changed.
            document.Save(filePath);
        }

        private XDocument Load(string filePath)
        {
            return _objectSerializerFactory.GetXDocumentLoader().Load(filePath);
        }

        /// <summary>
        /// The attribute of the serialized main object (the root's first element), by its local name.
        /// </summary>
        private static XAttribute GetMainObjectAttribute(XDocument document, string localName)
        {
            // Only the first child of the root is examined, and attributes are matched by local
            // name alone, so an attribute in any namespace with that local name also matches.
            return document.Root?.Elements().FirstOrDefault()?.Attributes().FirstOrDefault(a => a.Name.LocalName == localName);
        }

        /// <summary>
        /// Tries to extract the designer information from an xdocument, where the objects have
        /// been serialized.
        /// </summary>
        /// <param name="documentObject">The object to check.</param>
        /// <returns>The designer class attributes found.</returns>
        private static XAttribute[] GetDesignerAttributesFromDocumentObject(XDocument documentObject)
        {
            var xNamespace = (XNamespace)"http://schemas.microsoft.com/winfx/2006/xaml";
            var result = documentObject.Root.Elements(ApplicationVariables.PROJECT_NAMESPACE).Attributes()
                .Where(a => a.Name == xNamespace + "Class" || a.Name == "Class");

            if (result.FirstOrDefault() == null)
                throw new ApplicationException("Invalid object.");

            return result.ToArray();
        }
    }
}
