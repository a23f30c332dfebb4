/*
 * Removes references to MacroExtensionsCF.dll from a project document. ConvertProject delegates to
 * RemoveReferencedAssemblyDocument, which takes the ReferencedAssemblyItem elements that
 * GetReferencedAssemblies and IsReferencedAssemblyItem select by their schema type. It removes
 * those whose type attribute names that assembly and returns true if any were removed.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using ProjectManager;

    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Need sorting")]
    [XmlConverterVersion("2.20.1286.0")]
    public class RemoveMacroExtensionsCFReferencedAssemblyConverter : XmlConverter
    {
        private const string TypeAttribute = "type";
        private const string MacroExtensionsCfName = "MacroExtensionsCF.dll";

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return RemoveReferencedAssemblyDocument(document);
        }

        private static bool RemoveReferencedAssemblyDocument(XDocument document)
        {
            var attributeName = UriConstants.TypeAttributeName;
            var referencedAssemblyItems = GetReferencedAssemblies(document);
            if (referencedAssemblyItems == null)
            {
                return false;
            }

            var elementsToRemove = new List<XElement>();
            // The query is lazy over Descendants, so matches are collected first and removed only
            // after the loop; removing inside it would alter the tree being enumerated.
            foreach (var referencedAssemblyItem in referencedAssemblyItems)
            {
                var attribute = referencedAssemblyItem.Attribute(attributeName);
                if (attribute == null)
                {
                    continue;
                }

                // The comparison ignores case, so "macroextensionscf.dll" is removed as well.
                if (string.Compare(attribute.Value, MacroExtensionsCfName, true, CultureInfo.InvariantCulture) != 0)
                {
                    continue;
                }

                elementsToRemove.Add(referencedAssemblyItem);
            }

            elementsToRemove.ForEach(el => el.Remove());

            return elementsToRemove.Any();
        }

        private static IEnumerable<XElement> GetReferencedAssemblies(XDocument document)
        {
            var elements = document.Descendants("ReferencedAssemblyItem");
            return elements.Where(IsReferencedAssemblyItem);
        }

        private static bool IsReferencedAssemblyItem(XElement element)
        {
            XNamespace xNamespace = UriConstants.XmlSchemaNamespace;

            // typeof(...).ToString() yields the namespace-qualified type name, and StartsWith lets
            // values with further text after that name match too.
            return element.Attribute(xNamespace + TypeAttribute).Value.StartsWith(typeof(ReferencedAssemblyInfo).ToString());
        }
    }
}
