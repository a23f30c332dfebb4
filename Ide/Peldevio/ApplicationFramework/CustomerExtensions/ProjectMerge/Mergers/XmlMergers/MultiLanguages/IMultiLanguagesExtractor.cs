/*
 * Declares access to named groups of items in a multi-language document: reading and adding group
 * items, reading item names, and classing an element as extension, text id or language.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    public interface IMultiLanguagesExtractor
    {
        bool IsExtensionElement(XElement xElement);

        IEnumerable<XElement> GetGroupItems(XDocument xmlFile, string groupName);

        string GetItemName(XElement xElement);

        void AddItemsToGroup(XDocument xmlFile, string groupName, IEnumerable<XElement> xElements);

        bool IsTextId(XElement xElement);

        bool IsLanguage(XElement xElement);
    }
}
