/*
 * Maps XAML namespace URIs to prefixes taken from the xmlns declarations on an XDocument's root
 * element, keyed by namespace with the prefix as value. Namespace-to-prefix lookups use the key
 * directly, while prefix lookups scan the values. Unmatched lookups return an empty string.
 */
namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

#pragma warning disable SA1009, SA1111, SA1111
    public class LinqXamlNamespaceManager : XamlNamespaceManager
#pragma warning restore SA1009, SA1111, SA1111
    {
        private readonly Dictionary<string, string> namespaces;

        public LinqXamlNamespaceManager(XDocument xamlDocument)
        {
            // A document without a root starts with an empty map, so lookups find nothing until
            // AddNamespace is called.
            this.namespaces = xamlDocument.Root != null
                ? ExtractNamespacePrefixDictionaryFromXElement(xamlDocument.Root)
                : new Dictionary<string, string>();
        }

        public override IEnumerable<string> GetPrefixes()
        {
            foreach (var prefix in this.namespaces.Values)
            {
                yield return prefix;
            }
        }

        public override string LookupNamespace(string prefix)
        {
            foreach (var pair in this.namespaces)
            {
                if (pair.Value == prefix)
                {
                    return pair.Key;
                }
            }

            return string.Empty;
        }

        public override string LookupPrefix(string xamlNamespace)
        {
            return this.namespaces.TryGetValue(xamlNamespace, out string prefix) ? prefix : string.Empty;
        }

        public override bool HasPrefix(string prefix)
        {
            return this.namespaces.ContainsValue(prefix);
        }

        public override void AddNamespace(string prefix, string xamlNamespace)
        {
            // Dictionary.Add throws if the namespace is already mapped, so a namespace cannot be
            // registered again under another prefix.
            this.namespaces.Add(xamlNamespace, prefix);
        }

        private Dictionary<string, string> ExtractNamespacePrefixDictionaryFromXElement(XElement root)
        {
            // A default xmlns declaration maps to the empty prefix. When several prefixes declare
            // one URI, the first wins: xmlns:a and xmlns:b both set to "urn:x" give "a".
            return root
                .Attributes()
                .Where(attribute => attribute.IsNamespaceDeclaration)
                .GroupBy(
                    groupByAttribute => groupByAttribute.Value,
                    attribute => (attribute.Name.Namespace != XNamespace.None) ? attribute.Name.LocalName : string.Empty)
                .ToDictionary(
                    attribute => attribute.Key,
                    attribute => attribute.First());
        }
    }
}
