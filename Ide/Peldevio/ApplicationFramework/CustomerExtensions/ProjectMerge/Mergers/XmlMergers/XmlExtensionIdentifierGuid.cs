/*
 * Tells extension XML elements from template ones by comparing an element's GUID attribute with
 * the extension project's GUID. SetExtensionGuid must run first: it reads that GUID from the
 * extension project file through the extractor and stores its string form. Every test and
 * ChangeToExtensionElement use the stored value, which is null until then.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers
{
    [Export(typeof(IXmlExtensionIdentifier))]
    public class XmlExtensionIdentifierGuid : IXmlExtensionIdentifier
    {
        private readonly IProjectFileExtractor projectExtractor;
        private string extensionGuid;

        private static readonly Lazy<string> projectGuidPropertyName = new Lazy<string>(() => "GUID");

        [ImportingConstructor]
        public XmlExtensionIdentifierGuid(IProjectFileExtractor projectFileExtractor)
        {
            this.projectExtractor = projectFileExtractor;
        }

        public static string ProjectGuidPropertyName
        {
            get { return projectGuidPropertyName.Value; }
        }

        public bool IsExtensionElement(XElement element)
        {
            var guidAttribute = element.Attribute(ProjectGuidPropertyName);
            // A missing attribute fails the assertion, so IsExtensionElement and IsTemplateElement
            // both require the attribute. IsTemplateOrUnspecifiedElement does not.
            Core.Utilities.Assertion.Assert.IsNotNull(guidAttribute, "GUID must be present as a project tag.");

            // Exact string equality, so a GUID written with different letter case or with braces
            // counts as not matching.
            return guidAttribute.Value == this.extensionGuid;
        }

        public bool IsTemplateElement(XElement element)
        {
            return !this.IsExtensionElement(element);
        }

        public bool IsTemplateOrUnspecifiedElement(XElement element)
        {
            var guidAttribute = element.Attribute(ProjectGuidPropertyName);

            // An element without the attribute counts as template content.
            if (guidAttribute == null)
            {
                return true;
            }

            return guidAttribute.Value != this.extensionGuid;
        }

        public void ChangeToExtensionElement(XElement element)
        {
            // SetAttributeValue adds the attribute or overwrites it. If the stored GUID is still
            // null, it removes the attribute.
            element.SetAttributeValue(ProjectGuidPropertyName, this.extensionGuid);
        }

        public void SetExtensionGuid(XmlFileInfo extensionProjectFile)
        {
            this.extensionGuid = this.projectExtractor.GetProjectGuid(extensionProjectFile).ToString();
        }
    }
}
