namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Result;

    /// <summary>
    /// Reads and edits tag groups, poll groups and data items in tag files.
    /// </summary>
    public interface ITagsExtractor
    {
        /// <summary>
        /// Checks if the <paramref name="xElement"/> is an Element of the extension.
        /// </summary>
        /// <param name="xElement">
        /// The Element to check.
        /// </param>
        /// <returns>
        /// true if the Element is from the extension and false otherwise.
        /// </returns>
        bool IsExtensionElement(XElement xElement);

        /// <summary>
        /// Gets all the items of the given element group.
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file on which the operation is performed.
        /// </param>
        /// <param name="elementGroupName">
        /// The name of the </param>
        /// <returns>
        /// All the items of the given element group.
        /// </returns>
        IEnumerable<XElement> GetGroupItems(XDocument xmlFile, string elementGroupName);

        /// <summary>
        /// Gets the name of the element.
        /// </summary>
        /// <param name="elementGroupName">
        /// The name of the element group.
        /// </param>
        /// <param name="xElement">
        /// The Element from which the name should be extracted.
        /// </param>
        /// <returns>
        /// The name of the element.
        /// </returns>
        string GetItemName(string elementGroupName, XElement xElement);

        /// <summary>
        /// Adds all the items (xElements) to the <paramref name="elementGroupName"/> of the Xml file.
        /// </summary>
        /// <param name="xmlFile">
        /// The Xml file on which the operation is performed.
        /// </param>
        /// <param name="elementGroupName">
        /// The name of the element group.
        /// </param>
        /// <param name="items">
        /// The elements that should be added.
        /// </param>
        void AddGroupItems(XDocument xmlFile, string elementGroupName, IEnumerable<XElement> items);

        /// <summary>
        /// Copies poll group settings from the source element to the destination element.
        /// </summary>
        void CopyPollGroup(XElement sourceElement, XElement destinationElement);

        /// <summary>
        /// Checks if the poll group is used by a data item.
        /// </summary>
        /// <param name="xDocument">
        /// The xml document to search on.
        /// </param>
        /// <param name="element">
        /// The name of the poll group.
        /// </param>
        /// <param name="extensionOnly">
        /// determines whether the search should only be done on extension data items.
        /// </param>
        /// <returns>
        /// Returns true if the poll group is used by a data item and false otherwise.
        /// </returns>
        bool IsPollGroupBeingUsed(XDocument xDocument, XElement element, bool extensionOnly);

        /// <summary>
        /// Creates the given group element in the xml file.
        /// </summary>
        /// <param name="groupElementName">
        /// The name of the element that should be created.
        /// </param>
        void CreateGroup(XDocument xmlFile, string groupElementName);

        /// <summary>
        /// Reads the interval of a poll group as a whole number.
        /// </summary>
        int GetPollGroupInterval(XElement xElement);

        /// <summary>
        /// Sets a poll group's interval, such as the largest interval among the template's poll
        /// groups.
        /// </summary>
        void SetPollGroupInterval(XElement pollGroupElement, int maxTemplateInterval);

        /// <summary>
        /// Marks the poll group as belonging to the extension.
        /// </summary>
        void SetPollGroupToExtension(XElement pollGroup);

        /// <summary>
        /// Updates all the data items references by one of the updated poll groups. Those items will also be added to the template file.
        /// </summary>
        /// <param name="xmlTemplateFile">The template tag file.</param>
        /// <param name="xmlExtensionFile">The extension tag file</param>
        /// <param name="mergeResult">The merge result of the previous mergers.</param>
        /// <param name="tagsSettings">The tag settings.</param>
        void UpdateDataItemsInExtensionTags(XDocument xmlTemplateFile, XDocument xmlExtensionFile, MergeResult mergeResult, ITagsSettings tagsSettings);
    }
}
