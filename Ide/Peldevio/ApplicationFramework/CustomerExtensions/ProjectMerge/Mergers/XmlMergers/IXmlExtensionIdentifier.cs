namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers
{
    using System.Xml.Linq;
    using IO;

    /// <summary>
    /// Tells template items from extension items by marks on their XML elements.
    /// </summary>
    public interface IXmlExtensionIdentifier
    {
        bool IsExtensionElement(XElement element);

        bool IsTemplateElement(XElement element);

        /// <summary>
        /// Unlike IsTemplateElement, this also accepts elements that carry no mark either way.
        /// </summary>
        bool IsTemplateOrUnspecifiedElement(XElement element);

        /// <summary>
        /// Changes the guild of the designer element to the project guid in the extension designer element.
        /// PreCondition: The extension project file must be read into memory.  Use ReadProjectFile(xmlExtensionProjectFile)
        /// <code>
        /// if (xmlFileInfo != null &amp;&amp; xmlFileInfo.XDocument == null)
        ///     ReadProjectFile(xmlFileInfo);
        /// </code>
        /// PostCondition: Any child elements whose DesignerGuid does not match the project guid will be changed to the project guid.
        /// </summary>
        void ChangeToExtensionElement(XElement element);

        /// <summary>
        /// Sets the extension GUID (used to identify an element as belonging to the original project)
        /// PreCondition: 1) extensionProjectFile.XDocument != null, the project file is in memory.
        /// PostCondition: Each element to be merged has the extension GUID set (not the project GUID)
        /// This method is needed to mark an element as being added from the extension or added from the Template.
        /// We must update the extension GUID before we update the Project GUID.
        /// </summary>
        void SetExtensionGuid(XmlFileInfo extensionProjectFile);
    }

    public interface IXmlExtensionIdentifierProvider {
        IXmlExtensionIdentifier GetExtensionIdentifier();
    }
}
