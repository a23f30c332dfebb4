/*
 * Removes repeated namespace entries from a designer document's data source container, keeping the
 * first entry of each name. The container is found by its type attribute, the entries are the
 * children of a nested list element, and they are compared by one attribute's value. The result
 * reports whether anything was removed.
 */
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.15.272")]
    public class RemoveDoubleOpcUaNamespaceInfoConverter : XamlConverter
    {
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Prefix match, so any type name that begins with the DataSourceContainer full name
            // also qualifies.
            XElement dataSourceContainer = document.Root.Elements(avn.aabt(51751)).Select(element =>
                new Tuple<XElement, string>(element, element.Attribute(XmlConverterManager.TypeAttributeName).Value)).Where(item =>
                   item.Item2.StartsWith(typeof(DataSourceContainer).FullName))
                   .Select(item => item.Item1).FirstOrDefault();

            if (dataSourceContainer != null)
            {
                if (dataSourceContainer.Descendants(avn.aabt(51736)).FirstOrDefault() is XElement namespacesElement &&
                    namespacesElement.Elements().FirstOrDefault() is XElement namespaceListElement)
                {

                    IEnumerable<XElement> namespaceElements = namespaceListElement.Elements();

                    List<string> namespaceNames = new List<string>();

                    bool changed = avq.aabx(0) != 0;

                    // The copy lets entries be removed without disturbing the lazily enumerated
                    // sequence.
                    foreach (XElement namespaceElement in namespaceElements.ToList())
                    {
                        string namespaceName = namespaceElement.Attribute(avn.aabt(51724)).Value;

                        // Comparison is exact and case-sensitive: for entries A, B, A, only the
                        // last is removed.
                        if (namespaceNames.Contains(namespaceName))
                        {
                            namespaceElement.Remove();

                            changed = avq.aabx(1) != 0;
                        }
                        else
                        {
                            namespaceNames.Add(namespaceName);
                        }
                    }

                    return changed;
                }
            }

            // Reached when no container or entry list exists.
            return avq.aabx(0) != 0;
        }
    }
}
