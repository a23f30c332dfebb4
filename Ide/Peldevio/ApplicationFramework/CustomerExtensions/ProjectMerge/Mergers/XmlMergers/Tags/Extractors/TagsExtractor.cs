namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

    /// <summary>
    /// Extracts data from xml files describing the tags part of the application.
    /// </summary>
    [Export(typeof(ITagsExtractor))]
    public class TagsExtractor : XmlExtractorBase, ITagsExtractor
    {
        /// <summary>
        /// This is the name of the element that stores a key value pair.
        /// </summary>
        private const string KeyValElement = "KeyValuePair";

        /// <summary>
        /// The name of the attribute telling whether a controller is public.
        /// </summary>
        private const string IsPublic = "IsPublic";

        /// <summary>
        /// Dictionary to cache the items created by the group memeber checks.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<string>> pollGroupsCache;

        /// <summary>
        /// The name of the element representing the group of item holding poll groups.
        /// </summary>
        public static readonly Lazy<string> PollGroupsElement = new Lazy<string>(() => "Groups");

        /// <summary>
        /// The name of the xml element in the template that contains the poll group interval.
        /// </summary>
        public static readonly Lazy<string> PollGroupIntervalAttribute = new Lazy<string>(() => "PollGroupInterval");

        /// <summary>
        /// The name of the xml element in the template that contains the poll group name.
        /// </summary>
        public static readonly Lazy<string> PollGroupNameAttribute = new Lazy<string>(() => "PollGroupName");

        /// <summary>
        /// The name of the xml attribute holding the poll groups to check.
        /// </summary>
        private static readonly Lazy<string> PollGroupsAttribute = new Lazy<string>(() => "PollGroup");

        /// <summary>
        /// The name of the xml element representing the group of item holding index registers.
        /// </summary>
        public static readonly Lazy<string> IndexRegistersElement = new Lazy<string>(() => "IndexRegisters");

        /// <summary>
        /// The name of the xml element holding the link index attribute.
        /// </summary>
        private static readonly Lazy<string> RegisterAttribute = new Lazy<string>(() => "RegisterAddr");

        /// <summary>
        /// The name of the xml element holding the link index attribute.
        /// </summary>
        private static readonly Lazy<string> EntryIndexAttribute = new Lazy<string>(() => "EntryIndex");

        /// <summary>
        /// The name of the element representing the group of item holding triggers.
        /// </summary>
        public static readonly Lazy<string> TriggersElement = new Lazy<string>(() => "Triggers");

        /// <summary>
        /// Initializes a new instance of the <see cref="TagsExtractor"/> class.
        /// </summary>
        /// <param name="xmlExtensionIdentifierProvider">The indentifier provider to use if not null.</param>
        [ImportingConstructor]
        public TagsExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifierProvider)
            : base(xmlExtensionIdentifierProvider)
        {
            // The cache is held per instance and is never cleared.
            this.pollGroupsCache = new Dictionary<string, IEnumerable<string>>();
        }

        /// <summary>
        /// Gets PeldevioRegisters element name.
        /// </summary>
        private static string PeldevioRegistersElement => "PeldevioRegisters";

        // The serializer's namespace (XmlNamespaces.Peldevio), which NameAttribute is read under.
        private static readonly Lazy<XNamespace> XmlNamespace = new Lazy<XNamespace>(() => XmlNamespaces.Peldevio);

        /// <summary>
        /// Gets NameAttribute.
        /// </summary>
        public static XName NameAttribute => XmlNamespace.Value + "Name";

        /// <summary>
        /// Checks if an element is an extension element.
        /// </summary>
        /// <param name="xElement">The element to check.</param>
        /// <returns>True if it is an extension element.</returns>
        public bool IsExtensionElement(XElement xElement)
        {
            return XmlExtensionIdentifyer.IsExtensionElement(xElement);
        }

        /// <summary>
        /// Gets the items in the requested part.
        /// </summary>
        /// <param name="xmlFile">The file to get the items from.</param>
        /// <param name="elementGroupName">The name of the group to get.</param>
        /// <returns>An enumerable with the elements.</returns>
        public IEnumerable<XElement> GetGroupItems(XDocument xmlFile, string elementGroupName)
        {
            return xmlFile.Descendants(elementGroupName).Elements("KeyValuePair");
        }

        /// <summary>
        /// Get the name of the item.
        /// </summary>
        /// <param name="elementGroupName">The name of the group the item is in.</param>
        /// <param name="xElement">The element to rename.</param>
        /// <returns>The name.</returns>
        public string GetItemName(string elementGroupName, XElement xElement)
        {
            if (elementGroupName == IndexRegistersElement.Value)
            {
                // Index registers are named by register address and entry index, for example "12 -
                // 3". Both attributes must exist.
                return xElement.Attribute(RegisterAttribute.Value).Value + " - " + xElement.Attribute(EntryIndexAttribute.Value).Value;
            }

            return xElement.Attribute(NameAttribute).Value;
        }

        /// <summary>
        /// Add items to a group.
        /// </summary>
        /// <param name="xmlFile">The template file to add them to.</param>
        /// <param name="elementGroupName">Group to add the items to.</param>
        /// <param name="items">Items to add.</param>
        public void AddGroupItems(XDocument xmlFile, string elementGroupName, IEnumerable<XElement> items)
        {
            string start = default(string);
            // The document must hold exactly one element with this group name; Single throws
            // otherwise.
            var parent = xmlFile.Descendants(elementGroupName).Single();

            if (elementGroupName == IndexRegistersElement.Value)
            {
                foreach (var output in items)
                {
                    // Index registers is a list, hence we need to assign a new value each time, otherwise all would have same index.
                    start = this.GetValidPasteName(parent);

                    // Address and Name are set to the same generated name.
                    output.SetAttributeValue("Address", start);
                    output.SetAttributeValue(NameAttribute, start);

                    parent.Add(output);
                }

                return;
            }

            // For other groups, items are appended as they are, with no renaming or duplicate
            // check.
            parent.Add(items);
        }

        private string GetValidPasteName(XElement element)
        {
            // Every existing child must carry a Name attribute, or reading its value throws.
            HashSet<string> takenNames = new HashSet<string>(element.Elements().Select(e => e.Attribute(NameAttribute).Value));
            int count = 1;
            string nameCandidate;
            do
            {
                // Candidates are numbered from 1 upward, and the first unused one is taken.
                // Example: if 1 and 2 are taken, the result is PeldevioIndexRegister3.
                nameCandidate = "PeldevioIndexRegister" + count++;
            }
            while (takenNames.Contains(nameCandidate));

            return nameCandidate;
        }

        /// <summary>
        /// Creates a new group.
        /// </summary>
        /// <param name="xmlFile">The file to create it in.</param>
        /// <param name="groupElementName">The name of the group.</param>
        public void CreateGroup(XDocument xmlFile, string groupElementName)
        {
            // The new group is added under the single Root of the tag collection. A missing or
            // repeated Root throws.
            var collection = xmlFile.Descendants("Tags.CDataSync.TagCollections3").Elements("Root").Single();
            var group = new XElement(groupElementName);
            collection.Add(group);
        }

        /// <summary>
        /// Gets the poll group's update interval.
        /// </summary>
        /// <param name="xElement">The poll group element.</param>
        /// <returns>The interval in ms.</returns>
        public int GetPollGroupInterval(XElement xElement)
        {
            // A missing attribute or non-numeric text throws. The value is parsed with the current
            // culture.
            return int.Parse(xElement.Attribute(PollGroupIntervalAttribute.Value).Value);
        }

        /// <summary>
        /// Sets the poll group's update interval.
        /// </summary>
        /// <param name="pollGroupElement">The poll group element.</param>
        /// <param name="maxTemplateInterval">The interval in ms.</param>
        public void SetPollGroupInterval(XElement pollGroupElement, int maxTemplateInterval)
        {
            pollGroupElement.SetAttributeValue(
                PollGroupIntervalAttribute.Value,
                maxTemplateInterval.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Sets a pollgroup to an extension.
        /// </summary>
        /// <param name="pollGroup">The poll group element.</param>
        public void SetPollGroupToExtension(XElement pollGroup)
        {
            XmlExtensionIdentifyer.ChangeToExtensionElement(pollGroup);
        }

        /// <summary>
        /// Check if file controller is public.
        /// </summary>
        /// <param name="xmlFile">file.</param>
        /// <returns>bool.</returns>
        public bool IsPublicController(XDocument xmlFile)
        {
            // The file must contain a BuilderInfo element, or First throws. A missing IsPublic
            // attribute counts as public, and only the exact text "true" counts as public when it
            // is present.
            var bInfo = xmlFile.Descendants("BuilderInfo").First().Attribute("IsPublic");
            if (bInfo != null)
            {
                return bInfo.Value == "true";
            }

            return true;
        }

        /// <summary>
        /// Updates the data items in the extension tags.
        /// </summary>
        /// <param name="xmlTemplateFile">The file from the template.</param>
        /// <param name="xmlExtensionFile">The file from the extension.</param>
        /// <param name="mergeResult">The result object.</param>
        /// <param name="tagsSettings">The settings object.</param>
        public void UpdateDataItemsInExtensionTags(XDocument xmlTemplateFile, XDocument xmlExtensionFile, MergeResult mergeResult, ITagsSettings tagsSettings)
        {
            var dataChanelsElement = xmlTemplateFile.Descendants("DataChannels").FirstOrDefault();
            if (dataChanelsElement == null)
            {
                return;
            }

            var dataItemsToChange = xmlExtensionFile.Descendants("DataChannels").FirstOrDefault();
            if (dataItemsToChange == null)
            {
                return;
            }

            var dataSources = dataChanelsElement.Elements("RootDataSource").Elements("DataItems");
            // Template data items are grouped by the Path of their first child's single
            // grandchild. That key is the data source name that extension items are matched
            // against below.
            var groupByDataSource = dataSources.Descendants("DataItem").GroupBy(di => di.Elements().First().Elements().Single().Attribute("Path").Value);

            // Only extension data sources in the extension file are considered.
            var extensionDataSources = dataItemsToChange.Elements("RootDataSource").Where(this.IsExtension);
            IEnumerable<XElement> dataItemsInChange = new List<XElement>();
            if (extensionDataSources.Any())
            {
                dataItemsInChange = extensionDataSources.Elements("DataItems");
            }

            // Without extension DataItems there is nothing to match or renumber.
            if (!dataItemsInChange.Any())
            {
                return;
            }

            foreach (var itemGroup in groupByDataSource)
            {
                // An extension item matches a template group when the Path of its first nested
                // DataItem equals the group key. The query is lazy, so removals made in the next
                // step change what it yields afterwards.
                var changedItems = dataItemsInChange.Descendants("DataItem").Where(di => di.Descendants("DataItem").First().Attribute("Path").Value == itemGroup.Key);
                if (changedItems.Any())
                {
                    // Master items are removed before registers are assigned. Items dropped for a
                    // private template controller therefore get no new address.
                    this.RemoveMasterDataItemsInTargetDataChanels(mergeResult, tagsSettings, itemGroup.Key, extensionDataSources);
                }

                // Update registers in changed items.
                IncreaseRegister(itemGroup, changedItems);
            }
        }

        private static void IncreaseRegister(IGrouping<string, XElement> itemGroup, IEnumerable<XElement> changedItems)
        {
            // Get the highest register count
            var count = 0;
            if (itemGroup.Any())
            {
                // The address is read from its third character on, so "AW12" gives 12. Addresses
                // whose remainder does not parse count as 0 and do not raise the maximum.
                var regs = itemGroup.Descendants("Area").Descendants("Array").Select(r => r.Attribute("Address").Value).Select(c => int.TryParse(c.Substring(2), out var i) ? i : 0);
                // Max runs on a non-empty group, but it throws if that group holds no Area/Array
                // elements at all.
                count = regs.Max();
            }

            // Go though each changed item and give it a new register
            foreach (var item in changedItems)
            {
                // Each changed item must hold exactly one Array under its Area elements, or Single
                // throws. Numbering continues from the template maximum. Example: if the
                // template's highest address is AW12, three changed items become AW13, AW14 and
                // AW15.
                item.Descendants("Area").Descendants("Array").Single().SetAttributeValue("Address", string.Format(CultureInfo.InvariantCulture, "AW{0}", ++count));
            }
        }

        /// <summary>
        /// Copy poll group from a file to another.
        /// </summary>
        /// <param name="sourceElement">The source element.</param>
        /// <param name="destinationElement">The destination element.</param>
        public void CopyPollGroup(XElement sourceElement, XElement destinationElement)
        {
            // Each of these attributes must exist on the source, or reading its value throws.
            destinationElement.SetAttributeValue(PollGroupIntervalAttribute.Value, sourceElement.Attribute(PollGroupIntervalAttribute.Value).Value);
            destinationElement.SetAttributeValue(PollGroupNameAttribute.Value, sourceElement.Attribute(PollGroupNameAttribute.Value).Value);
            destinationElement.SetAttributeValue(NameAttribute, sourceElement.Attribute(NameAttribute).Value);
            destinationElement.SetAttributeValue(XmlExtensionIdentifierGuid.ProjectGuidPropertyName, sourceElement.Attribute(XmlExtensionIdentifierGuid.ProjectGuidPropertyName).Value);
        }

        /// <summary>
        /// Checks if a poll group element is used.
        /// </summary>
        /// <param name="xDocument">The file to search in.</param>
        /// <param name="element">The poll group element.</param>
        /// <param name="extensionOnly">If true, only extension files are allowed.</param>
        /// <returns>True if it is used.</returns>
        public bool IsPollGroupBeingUsed(XDocument xDocument, XElement element, bool extensionOnly)
        {
            // The cache key combines the document hash code with the flag. The same document is
            // then scanned once per flag value, and later changes to its poll groups are not seen
            // by this instance.
            var key = xDocument.GetHashCode() + extensionOnly.ToString();
            if (!this.pollGroupsCache.ContainsKey(key))
            {
                var items = this.GetGroupItems(xDocument, PollGroupsElement.Value);

                // We do not need to consider extensions when checking if an element is extension, because we pass the whole document in this case, since the element is from an extension.
                if (extensionOnly)
                {
                    // Only poll groups marked as extension elements are kept when the flag is set.
                    items = items.Where(IsExtensionElement);
                }

                this.pollGroupsCache[key] = this.GetPollGroups(items);
            }

            // The element is matched by its Name attribute against the PollGroup values gathered
            // from the items.
            return this.pollGroupsCache[key].Contains(this.GetItemName(PollGroupsElement.Value, element));
        }

        /// <summary>
        /// Gets the poll groups used for analog items.
        /// </summary>
        /// <param name="elements">The elements to search in.</param>
        /// <returns>An enumerable of the used pollgroups.</returns>
        private IEnumerable<string> GetPollGroups(IEnumerable<XElement> elements)
        {
            SortedSet<string> allPollGroups = new SortedSet<string>();

            foreach (XElement analogItem in elements)
            {
                XAttribute pollGroupAttribute = analogItem.Attribute(PollGroupsAttribute.Value);

                if (pollGroupAttribute == null)
                {
                    // Items without a PollGroup attribute are recorded as an empty entry, so they
                    // still count as using a group.
                    allPollGroups.Add(string.Empty);
                }
                else
                {
                    allPollGroups.Add(pollGroupAttribute.Value);
                }
            }

            return allPollGroups;
        }

        /// <summary>
        /// Determines whether the specified part element is among extension elements.
        /// </summary>
        /// <param name="element">The element to chek.</param>
        /// <returns>True if the specified part element is extension; otherwise, false.</returns>
        private bool IsExtension(XElement element)
        {
            return XmlExtensionIdentifyer.IsExtensionElement(element);
        }

        /// <summary>
        /// Removes master data items in target data channels.
        /// </summary>
        /// <param name="mergeResult">Result object.</param>
        /// <param name="tagsSettings">Object holding the settings of the tags merger.</param>
        /// <param name="dataSource">Data-source from which link indexes should be removed.</param>
        /// <param name="changedDataChannels">Data-source from changed elements but ignoring PELDEVIO ones.</param>
        private void RemoveMasterDataItemsInTargetDataChanels(MergeResult mergeResult, ITagsSettings tagsSettings, string dataSource, IEnumerable<XElement> changedDataChannels)
        {
            // The data source name plus the project file extension must equal the file name of a
            // template controller path for the controller to be found.
            var tempDictionary = new { DataSource = dataSource + FileInfo.PeldevioFileExtension };
            // A null controller list or no matching file leaves the extension items untouched.
            var templateFileInfo = tagsSettings.TempleteControllerFiles?.FirstOrDefault(p => System.IO.Path.GetFileName(p.Path) == tempDictionary.DataSource);
            if (templateFileInfo == null)
            {
                return;
            }

            // Only private controllers lose their master items. Public ones keep them.
            if (this.IsPublicController(templateFileInfo.XmlFile))
            {
                return;
            }

            // The information entry is added before the removal, even when no matching items are
            // found below.
            mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Information, string.Format(CultureInfo.CurrentCulture, ProjectMergeTextsIde.MergeTags_TemplateControllerTagAddressesRemoved, dataSource));

            // Remove Peldevio master data items from target data channels
            var masterPeldevioItems = changedDataChannels.Descendants("DataItems")
                .Where(e => e.Descendants("Area").First().Attribute("DataSource").Value == dataSource);

            if (masterPeldevioItems.Any())
            {
                // The matching blocks are detached from the extension document itself.
                masterPeldevioItems.Remove();
            }
        }
    }
}
