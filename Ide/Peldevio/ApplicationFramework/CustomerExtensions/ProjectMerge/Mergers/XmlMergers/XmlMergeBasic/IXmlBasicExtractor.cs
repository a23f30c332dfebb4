/*
 * Declares generic access to a named collection in an XML document for merging. It reads all
 * items, or only template or non-template ones, and finds or creates the collection element. It
 * also reads names, attributes and project guids, and marks or tests the designer as the
 * extension.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface IXmlBasicExtractor
    {
        /// <summary>
        /// This is a setter, not a parameter of the collection methods, so the extractor keeps this
        /// name as state from one call to the next.
        /// </summary>
        void SetCollectionPropertyName(string collectionPropertyName);

        string GetName(XElement xElement);

        IEnumerable<XElement> GetAllCollectionItems(XDocument xmlDoc);

        IEnumerable<XElement> GetAllNonTemplateCollectionItems(XDocument xmlDoc);

        IEnumerable<XElement> GetAllTemplateCollectionItems(XDocument xmlDoc);

        XElement GetCollectionElement(XDocument textLibrary, bool createIfAbsent);

        bool IsTemplateOrUnspecifiedElement(XElement element);

        /// <summary>
        /// Returns the root object element as defined by Publisher
        /// </summary>
        XElement GetRootObjectElement(XDocument xmlDoc);

        string GetProjectGuid(XElement element);

        bool UpdateProjectGuid(XElement element, string newGuid);

        void SetDesignerGuidToExtension(XDocument element);

        string GetAttribteValue(XElement element, XName attributeName);
        IEnumerable<string> GetObjectAttributeValues(IEnumerable<XElement> elements, XName attributeName);

        bool IsExtensionDesigner(XDocument xmlDoc);
    }
}
