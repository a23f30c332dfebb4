/*
 * Extends the feature-requirement removal for FeaturesEnterpriseEdition by also deleting macro
 * service entries. After the base conversion runs, it removes every element under the first
 * Service of the first Services element whose Name starts with
 * Peldevio.ApplicationFramework.Macro.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Removes the macro feature requirement from a project
    /// </summary>
    [XmlConverterVersion("2.47.20010")]
    public class RemoveMacroFeatureRequirementConverter : RemoveFeatureRequirementConverter
    {
        public RemoveMacroFeatureRequirementConverter()
            : base("FeaturesEnterpriseEdition")
        {
        }

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // The base result is not used; the return value reflects only the macro removal below.
            base.ConvertProject(folderPath, document);
            return RemoveMacroFeatureRequirement(document);
        }

        private bool RemoveMacroFeatureRequirement(XDocument document)
        {
            XElement featureRequirement = document.Descendants("Services").FirstOrDefault();
            if(featureRequirement == null)
            {
                return false;
            }

            featureRequirement = featureRequirement.Descendants("Service").FirstOrDefault();
            if(featureRequirement == null)
            {
                return false;
            }

            // Matches are copied to a list first, so removing them does not disturb the live
            // Descendants enumeration; true is returned even when nothing matched.
            featureRequirement.Descendants()
                .Where(e => e.Attribute("Name")?.Value.StartsWith("Peldevio.ApplicationFramework.Macro") ?? false)
                .ToList()
                .Each(e => e.Remove());

            return true;
        }
    }
}
