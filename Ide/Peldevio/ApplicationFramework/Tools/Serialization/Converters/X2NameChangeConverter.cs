/*
 * Rewrites project files for the converter version named on the class. In a designer document
 * whose root Object element carries a Name of LicenseRootComponent, a Site.Name of TxB_2 or TxF_2
 * becomes X2. Among KeyValuePair entries under ProjectPanelTypeGroup, the first entry whose Key
 * descriptor holds one of those names is renamed to X2, and the IdList elements of the next such
 * entry are merged into it before that entry is removed. For terminals, the FilePath value in the
 * folder's Terminal.xml is replaced through a fixed identifier-to-file-name table, and the file is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.21.2089")]
    public class X2NameChangeConverter : XmlConverter
    {
        private const string PanelVisualComponent = "LicenseRootComponent";
        private const string ObjectName = "Object";
        private const string FilePathAttribute = "FilePath";
        private const string TerminalItemXml = "Terminal.xml";
        private const string SiteNameAttribute = "Site.Name";
        private const string ProjectPanelTypeGroup = "ProjectPanelTypeGroup";
        private const string KeyValuePair = "KeyValuePair";
        private const string KeyAttribute = "Key";
        private const string InstanceDescriptor = "InstanceDescriptor";
        private const string NameAttribute = "Name";
        private const string PanelHardwareIDs = "PanelHardwareIDs";
        private const string ValueAttribute = "Value";
        private const string IdList = "IdList";
        private const string TxB1Name = "TxB_2";
        private const string TxF1Name = "TxF_2";
        private const string ResourceSetName = "X2";

        /// <summary>
        /// Maps an identifier stored in Terminal.xml's FilePath Value to a font display file name.
        /// Lookups use the default string comparer, so they are exact and case-sensitive.
        /// </summary>
        private readonly Dictionary<string, string> _id2TerminalFilename;
        /// <summary>
        /// Set whenever a Site.Name attribute is found, even when it matches neither name, so it
        /// keeps the value from the last designer document processed.
        /// </summary>
        private string _resourceSetName;

        public X2NameChangeConverter()
        {
            _id2TerminalFilename = new Dictionary<string, string>();
            _id2TerminalFilename.AddRange(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("ccf3fd1157a44cdcb3a4ff3c6440ad5b", "Font Display_16.xml"),
                new KeyValuePair<string, string>("7816c7ca7929460ab1eb14fdc74a9094", "Font Display_15.xml"),
                new KeyValuePair<string, string>("396957408b2d4c94bace3914e15e94ec", "Font Display_17.xml"),
                new KeyValuePair<string, string>("04f36e70c823420e83d69abd27ff370f", "Font Display_18.xml"),
                new KeyValuePair<string, string>("eb7a0dac83ab4eb5b5911dae8134202f", "Font Display_19.xml"),
                new KeyValuePair<string, string>("4599a183ebc0485c8296fd47814f2ee3", "Font Display_8.xml"),
                new KeyValuePair<string, string>("d5754405255f4edaa796aa60f055efa4", "Font Display_11.xml"),
                new KeyValuePair<string, string>("a579a9dc4af14d56aa766a40ff0b35f9", "Font Display_13.xml"),
                new KeyValuePair<string, string>("c95b05c9946d4a13a434d1a2169174f2", "Font Display_26.xml"),
                new KeyValuePair<string, string>("8e04116e322c400f9d9d30c30fa2fb0c", "Font Display_25.xml"),
                new KeyValuePair<string, string>("181f6e185f674fc2bb47f8fc78b094f0", "Font Display_24.xml"),
                new KeyValuePair<string, string>("630a0ad1ae2d46a7b570396cbf44b410", "Font Display_14.xml"),
                new KeyValuePair<string, string>("9eb704a9de974b7a8f7cf896edff5591", "Font Display_10.xml"),
                new KeyValuePair<string, string>("4a640f9c40b44fdabdd97ddd7982ef2e", "Font Display_12.xml"),
                new KeyValuePair<string, string>("ad51801480b14b1b8f262fd097ec6df4", "Font Display_28.xml"),
                new KeyValuePair<string, string>("ddce6b6e9b72467589a76eddfa5a10e3", "Font Display_30.xml"),
                new KeyValuePair<string, string>("6f2d43bd8e4b473d897fb9b53e49f2b7", "Font Display_31.xml"),
                new KeyValuePair<string, string>("5158a18774d8447fa66c776bad4a45ba", "Font Display_27.xml"),
                new KeyValuePair<string, string>("7258e650802141aaa4724c7387182620", "Font Display_6.xml"),
                new KeyValuePair<string, string>("e4faf7ab8edb43dea9b134a7b3659c71", "Font Display_20.xml"),
                new KeyValuePair<string, string>("b5ea1156f1764d78a4a0583d370c76fb", "Font Display_22.xml"),
                new KeyValuePair<string, string>("0eef36abd20d4b2fa8a609485228fe45", "Font Display_23.xml"),
                new KeyValuePair<string, string>("5f275f474f2b4716908345bef629896d", "Font Display_21.xml"),
                new KeyValuePair<string, string>("d303bbc2a25f43cdb8327a2405e40f0f", "Font Display_5.xml"),
                new KeyValuePair<string, string>("35fcd145777642d1bd7f186b9a8f54c3", "Font Display_4.xml"),
                new KeyValuePair<string, string>("ec17851e23b6484f8d8f45874aa13256", "Font Display_32.xml"),
            });
        }

        protected override bool ConvertTerminal(string folderPath)
        {
            // Returns true only when Terminal.xml was rewritten and saved.
            return ConvertTerminalToUpdate(folderPath);
        }
        
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Documents whose root Object lacks a Name equal to the root component constant are
            // left untouched.
            if (IsLicenseRootComponent(document) is false)
            {
                return false;
            }

            return ConvertFontReference(document);
        }

        private bool ConvertFontReference(XDocument document)
        {
            // Both conversions are stored in locals before they are combined, so the
            // PanelHardwareIDs pass still runs when the Site.Name rename already changed the
            // document; writing `||` inline would skip it.
            var isChanged = ConvertResourcesSet(document);
            var isChanged2 = ConvertPanelHardwareIDs(document);
            return isChanged || isChanged2;
        }

        private bool ConvertPanelHardwareIDs(XDocument document)
        {
            // Both Descendants calls search at any depth, so nested KeyValuePair elements under
            // any ProjectPanelTypeGroup are collected into one list before the tree is edited.
            var allPanelHardwareIDs = document.Descendants(ProjectPanelTypeGroup)
                .Descendants(KeyValuePair).ToList();

            if (!allPanelHardwareIDs.Any())
            {
                return false;
            }

            XElement toSave = null;
            XElement toRemove = null;
            foreach (var item in allPanelHardwareIDs)
            {
                if (!GetKeyAttribute(item, out var keyElement))
                {
                    continue;
                }

                // The first matching entry becomes the one kept, and its key is renamed to X2.
                // With entries keyed TxB_2 and then TxF_2, the first becomes X2, the IdLists of
                // the second are copied into it, and the second is removed.
                if (toSave == null)
                {
                    keyElement.Value = ResourceSetName;
                    toSave = item;
                    continue;
                }

                // A later match is merged only when the kept entry has a
                // PanelHardwareIDs/InstanceDescriptor/IdList path; otherwise the loop moves on to
                // the next entry.
                if (!MergeIdLists(item, toSave))
                {
                    continue;
                }

                toRemove = item;
                // The loop stops at the first successful merge, so at most one entry is merged and
                // removed per call.
                break;
            }

            // The removal happens after the loop, so the list being enumerated is never changed
            // while it is walked.
            toRemove?.Remove();

            // Reports a change whenever a matching entry was renamed, even if nothing was merged.
            return toSave != null;
        }

        private bool MergeIdLists(XElement itemA, XElement itemB)
        {
            // The target is the kept entry's IdList. The sources are every IdList child of every
            // InstanceDescriptor at any depth in the other entry. The loop body always returns, so
            // it runs at most once.
            var firstIdList = GetIdListElement(itemB);
            while (firstIdList is not null)
            {
                foreach (var secondIdList in itemA.Descendants(InstanceDescriptor).Elements(IdList).ToList())
                {
                    // LINQ to XML adds a copy of an element that already has a parent, so the
                    // source lists stay in their entry until that entry is removed.
                    firstIdList.Add(secondIdList);
                }

                return true;
            }

            return false;
        }

        private static XElement GetIdListElement(XElement itemB)
        {
            // Returns null when any step of the PanelHardwareIDs, InstanceDescriptor, IdList path
            // is missing.
            var panelHardwareIdsElement = itemB.Element(PanelHardwareIDs);

            while (panelHardwareIdsElement is not null)
            {
                var instanceDescriptorElement = panelHardwareIdsElement.Element(InstanceDescriptor);

                if (instanceDescriptorElement is null)
                {
                    return null;
                }

                return instanceDescriptorElement.Element(IdList);
            }

            return null;
        }

        private bool GetKeyAttribute(XElement itemA, out XAttribute keyElement)
        {
            // Succeeds only when the descriptor's Key attribute equals TxB_2 or TxF_2 exactly. On
            // every other path the out value is null.
            var instanceDescriptor = GetInstanceDescriptor(itemA);

            while (instanceDescriptor is not null)
            {
                keyElement = instanceDescriptor.Attribute(KeyAttribute);

                if (keyElement is not null)
                {
                    if (keyElement.Value.Equals(TxB1Name) ||
                        keyElement.Value.Equals(TxF1Name))
                    {
                        return true;
                    }
                }

                // The unconditional break makes the while act as a single if.
                break;
            }

            keyElement = null;
            return false;
        }

        /// <summary>
        /// Follows the Key element, then its InstanceDescriptor, so the Key attribute is read
        /// from the descriptor element.
        /// </summary>
        private static XElement GetInstanceDescriptor(XElement itemA)
        {
            return itemA.Element(KeyAttribute)?.Element(InstanceDescriptor);
        }

        private bool ConvertResourcesSet(XDocument document)
        {
            // The attribute name is matched without regard to case, but its value must equal one
            // of the two names exactly.
            var siteNameAttribute = GetResourceSetName(SiteNameAttribute, document);

            if (siteNameAttribute == null)
            {
                return false;
            }

            _resourceSetName = siteNameAttribute.Value;

            if (!_resourceSetName.Equals(TxB1Name)
                && !_resourceSetName.Equals(TxF1Name))
            {
                return false;
            }

            siteNameAttribute.Value = ResourceSetName;

            return true;
        }

        private bool IsLicenseRootComponent(XDocument document)
        {
            // For example, a root with an Object element whose name attribute is
            // LicenseRootComponent passes, because the attribute name is matched without regard to
            // case.
            var nameAttribute = GetResourceSetName(NameAttribute, document);

            if (nameAttribute == null)
            {
                return false;
            }

            return nameAttribute.Value.Equals(PanelVisualComponent);
        }

        private XAttribute GetResourceSetName(string attributeName, XDocument document)
        {
            if (document.Root == null)
            {
                return null;
            }

            if (!document.Root.Elements(ObjectName).Any())
            {
                return null;
            }

            if (!document.Root.Elements(ObjectName).Attributes().Any())
            {
                return null;
            }
            
            // Searches the attributes of every Object child of the root in document order and
            // returns the first whose local name equals attributeName ignoring case. Namespace
            // prefixes are not considered.
            return document.Root.Elements(ObjectName).Attributes()
                .ToList()
                .FirstOrDefault(xAttribute => xAttribute.Name.LocalName.Equals(attributeName, StringComparison.OrdinalIgnoreCase));
        }

        private bool ConvertTerminalToUpdate(string folderPath)
        {
            // A missing Terminal.xml makes XDocument.Load throw rather than return false.
            var siteXmlPath = Path.Combine(folderPath, TerminalItemXml);

            var document = XDocument.Load(siteXmlPath, LoadOptions.PreserveWhitespace);

            // FilePath is read as a child element of the root, and its Value attribute holds the
            // identifier.
            var filePathElement = document.Root?.Element(FilePathAttribute);

            if (filePathElement == null)
            {
                return false;
            }

            var filePathAttribute = filePathElement.Attribute(ValueAttribute);
            if (filePathAttribute == null)
            {
                return false;
            }

            var filename = filePathAttribute.Value;
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }

            // Identifiers that are not in the table are left as they are, and the file is not
            // saved.
            if (!_id2TerminalFilename.ContainsKey(filename))
            {
                return false;
            }

            filePathAttribute.Value = _id2TerminalFilename[filename];

            // The file is written back only after a replacement, and to the same path it was
            // loaded from.
            document.Save(siteXmlPath);
            return true;
        }
    }
}
