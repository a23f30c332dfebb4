/*
 * Deletes the elements with Item="WelvirenNeedle" found below the first Unit element, and reports
 * the document as converted in every case. ConvertProject only delegates to the removal method.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.22.10109.0")]
    public class RemoveWelvirenNeedleFeatureRequirementConverter : XmlConverter
    {
        /// <summary>
        /// Matched with ordinal, case-sensitive equality, so a value such as "welvirenneedle" is
        /// kept.
        /// </summary>
        private const string WelvirenNeedleFeatureName = "WelvirenNeedle";

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return RemoveWelvirenNeedleFeatureRequirement(document);
        }

        private bool RemoveWelvirenNeedleFeatureRequirement(XDocument document)
        {
            var elementName = "Unit";
            // Only the first Unit in document order is searched. A document without one comes back
            // unchanged but is still counted as converted.
            var parentNode = document.Descendants(elementName).FirstOrDefault();

            if (parentNode != null)
            {
                var attributeName = "Item";

                // Matches nodes at any depth below it whose Item is exactly "WelvirenNeedle". The
                // list is built before removal so the live query is not changed while being
                // enumerated.
                var featureNodes = parentNode.Descendants()
                        .Where(
                            node =>
                            {
                                var attribute = node.Attribute(attributeName);
                                return attribute != null && attribute.Value == WelvirenNeedleFeatureName;
                            })
                        .ToList();

                featureNodes.Each(featureNode => featureNode.Remove());
            }

            return true;
        }
    }
}
