/*
 * Deletes the elements carrying Name="ExtendedDemoTime" that lie below the first Var element in
 * the document. ConvertProject reports success whether or not anything matched, and a document
 * with no Var element comes back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.22.10493.0")]
    class RemoveExtendedDemoTimeFeatureConverter : XmlConverter
    {
        private const string ExtendedDemoTimeFeatureName = "ExtendedDemoTime";

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return RemoveExtendedDemoTimeFeature(document);
        }

        private bool RemoveExtendedDemoTimeFeature(XDocument document)
        {
            var elementName = "Var";
            // Only the first Var in document order is searched, so matches under any later Var
            // elements stay in place.
            var parentNode = document.Descendants(elementName).FirstOrDefault();

            if (parentNode != null)
            {
                var attributeName = "Name";
                // Collected into a list first, so the removals below work over a fixed set instead
                // of the live descendant sequence.
                var featureNodes = parentNode.Descendants()
                        .Where(
                            node =>
                            {
                                var attribute = node.Attribute(attributeName);
                                return attribute != null && attribute.Value == ExtendedDemoTimeFeatureName;
                            })
                        .ToList();

                featureNodes.Each(featureNode => featureNode.Remove());
            }

            return true;
        }
    }
}
