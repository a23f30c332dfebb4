using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    static class XmlTraverserHelper
    {
        public static IEnumerable<XElement> GetTaggedElements(
            XContainer source,
            string tag,
            string controlFullName,
            string controlShortName)
        {
            // Only hierarchy elements with a tags attribute are checked; evaluation is deferred
            // until enumerated.
            return source.Descendants(XmlSerializationConstants.XamlElementHierarchy)
                .Select(x => new
                {
                    element = x,
                    attribute = x.Attribute(XmlSerializationConstants.XamlPeldevioObjectTags),
                }).Where(x => x.attribute != null && ContainsControlTag(x.attribute.Value, tag, controlFullName, controlShortName))
                .Select(x => x.element);
        }

        private static bool ContainsControlTag(string source, string metaDataType, string controlFullName, string controlShortName)
        {
            // The tag value holds underscore-separated fields; the first must equal the formatted
            // kind and short name, the second the full control name.
            var tagsArray = source.Split('_');

            // Fewer than four fields means the value cannot be a control tag, so it is rejected
            // before indexing.
            if (tagsArray.Length < 4)
            {
                return false;
            }

            var fullNameTag = string.Format(XmlSerializationConstants.XamlPeldevioObjectTagFormat, metaDataType, (string)controlShortName);
            if (tagsArray[0].Trim() != fullNameTag)
            {
                return false;
            }

            if (tagsArray[1].Trim() != controlFullName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The serialized objects (Object elements) of the given type in the given namespace; the
        /// type attribute reads "&lt;namespace&gt;:TypeName", as the converters' FindElements reads it,
        /// so the assembly is not compared.
        /// </summary>
        public static IEnumerable<XElement> GetElements(XContainer source, string assemblyName, string namespaceName, string typeName)
        {
            return ObjectsOfType(source, namespaceName, typeName);
        }

        /// <summary>
        /// <see cref="GetElements"/> with the type name first.
        /// </summary>
        public static IEnumerable<XElement> GetElementsOfComponentType(XContainer source, string typeName, string assemblyName, string namespaceName)
        {
            return ObjectsOfType(source, namespaceName, typeName);
        }

        /// <summary>
        /// The serialized objects of the given type that carry the given attribute.
        /// </summary>
        public static IEnumerable<XElement> GetElementsByAttributes(XContainer source, string namespaceName, string typeName, string attributeName)
        {
            return ObjectsOfType(source, namespaceName, typeName)
                .Where(x => x.Attributes().Any(a => a.Name.LocalName.Equals(attributeName, System.StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The serialized objects of the given type name, in any namespace.
        /// </summary>
        public static IEnumerable<XElement> ApplyForAllDescendant(XContainer source, string typeName)
        {
            return ObjectsOfType(source, null, typeName);
        }

        /// <summary>
        /// The serialized objects of the given type name that carry the given attribute or the
        /// data source type attribute (the controllers' data source containers).
        /// </summary>
        public static IEnumerable<XElement> GetConvertedElements(XContainer source, string typeName, string attributeName, string dataSourceTypeAttributeName)
        {
            return ObjectsOfType(source, null, typeName)
                .Where(x => x.Attributes().Any(a => a.Name.LocalName.Equals(attributeName, System.StringComparison.OrdinalIgnoreCase)
                    || a.Name.LocalName.Equals(dataSourceTypeAttributeName, System.StringComparison.OrdinalIgnoreCase)));
        }

        private static IEnumerable<XElement> ObjectsOfType(XContainer source, string namespaceName, string typeName)
        {
            return source.Descendants(XmlSerializationConstants.OBJECT_TAG)
                .Where(x => IsOfType(x.Attribute(XmlConverterManager.TypeAttributeName), namespaceName, typeName));
        }

        private static bool IsOfType(XAttribute typeAttribute, string namespaceName, string typeName)
        {
            if (typeAttribute == null)
            {
                return false;
            }

            if (namespaceName != null)
            {
                return ConverterBase.IsMatchingType(typeAttribute.Value, namespaceName, null, typeName);
            }

            // Any namespace: only the type name after the ':' is compared.
            var typeInfo = typeAttribute.Value.Split(':');
            return typeInfo.Length >= 2 && typeInfo[1].Trim() == typeName;
        }

        /// <summary>
        /// The elements of the given local name (any XML namespace) below the source; the project
        /// file's containers (the broker and item element names) they lie in are not compared.
        /// </summary>
        public static IEnumerable<XElement> GetElementsByLocalName(XContainer source, string brokerName, string itemName, string localName)
        {
            return source.Descendants().Where(x => x.Name.LocalName == localName);
        }

        /// <summary>
        /// The serialized objects of the given type in the given namespace (the assembly is not
        /// compared), as <see cref="GetElements"/>.
        /// </summary>
        public static IEnumerable<XElement> Descendants(XContainer source, string typeName, string namespaceName, string assemblyName)
        {
            return ObjectsOfType(source, namespaceName, typeName);
        }

        /// <summary>
        /// Follows a path of element names: the elements of the first name anywhere below the
        /// source, then their children of each further name in turn.
        /// </summary>
        public static IEnumerable<XElement> Traverse(this XContainer source, params string[] names)
        {
            if (names.Length == 0)
            {
                return Enumerable.Empty<XElement>();
            }

            IEnumerable<XElement> elements = source.Descendants(names[0]);
            for (var i = 1; i < names.Length; i++)
            {
                elements = elements.Elements(names[i]);
            }

            return elements;
        }

        /// <summary>
        /// The elements of the given name, in depth-first (document) order, whose attribute of the
        /// given name holds the given value.
        /// </summary>
        public static IEnumerable<XElement> DepthFirstTraverse(XContainer source, string elementName, string attributeName, string attributeValue)
        {
            return source.Descendants(elementName)
                .Where(x => (string)x.Attribute(attributeName) == attributeValue);
        }
    }
}
