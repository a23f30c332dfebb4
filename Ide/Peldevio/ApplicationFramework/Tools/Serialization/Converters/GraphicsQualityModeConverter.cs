/*
 * Sets AppearanceMode on the root's ObjectAppearance element to ".0080before.0080" when it holds
 * either ".0070before.0070" or ".ParentRasterization"; any other value leaves the document
 * untouched.
 */
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    internal class GraphicsQualityModeConverter : IProjectConverter
    {
        /// <summary>
        /// Conversion method
        /// </summary>
        public void Convert(ProjectConversionContext context)
        {
            Convert_CountForParentRasterization_0070before0070_to_0080(context.XmlDocument);
        }

        /// <param name="xmlDocument">The XDocument to review and possibly alter</param>
        private static void Convert_CountForParentRasterization_0070before0070_to_0080(XDocument xmlDocument)
        {
            // A missing document, root, element or attribute makes the chain yield null, so
            // neither comparison below matches; only a direct child of the root is read, not an
            // ObjectAppearance element nested deeper.
            var descendantAppearanceAppearance = xmlDocument?.Root?.Element("ObjectAppearance");
            var appearanceMode = descendantAppearanceAppearance?.Attribute("AppearanceMode");
            var appearanceModeValue = appearanceMode?.Value;
            if (appearanceModeValue == ".0070before.0070")
            {
                if (descendantAppearanceAppearance != null)
                    descendantAppearanceAppearance.SetAttributeValue("AppearanceMode", ".0080before.0080");
                return;
            }

            if (appearanceModeValue != ".ParentRasterization") return;
            if (descendantAppearanceAppearance != null)
                descendantAppearanceAppearance.SetAttributeValue("AppearanceMode", ".0080before.0080");
        }
    }
}
