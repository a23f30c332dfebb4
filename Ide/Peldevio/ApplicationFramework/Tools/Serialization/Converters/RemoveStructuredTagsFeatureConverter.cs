/*
 * Strips StructuredTagsEnabled service entries from a project document and then disables
 * structured tags on its general_keywords element. Only entries inside the first Services element
 * are searched, and they are matched by exact Name equality.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Serialization;



namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Removes the structured tags service entries from a project and disables structured tags
    /// </summary>
    [XmlConverterVersion("2.44.10025")]
    class RemoveStructuredTagsFeatureConverter : XmlConverter
    {
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return RemoveStructuredTagsFeatureRequirement(document);
        }

        private const string ServiceName = @"StructuredTagsEnabled";

        private bool RemoveStructuredTagsFeatureRequirement(XDocument document)
        {
            string nameAttributeId = "Name";

            XElement servicesNode = document.Descendants("Services").FirstOrDefault();
            if(servicesNode == null)
            {
                return false;
            }

            var serviceMacroNodes = servicesNode.Descendants().Where(n => n.Attribute(nameAttributeId)?.Value == ServiceName).ToList();

            // With no Services element or no matching entry, the method returns false and
            // EnableStructuredTags is left unchanged.
            if(!serviceMacroNodes.Any())
            {
                return false;
            }

            serviceMacroNodes.Each(n => n.Remove());


            // Runs only after at least one entry was removed; a missing general_keywords element
            // still yields true, and the bool is written as false.
            var structuredTagsSupport = document.Descendants("general_keywords").FirstOrDefault();
            structuredTagsSupport?.SetAttributeValue("EnableStructuredTags", false);

            return true;
        }
    }
}
