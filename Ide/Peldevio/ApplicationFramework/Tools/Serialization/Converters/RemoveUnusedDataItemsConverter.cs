/*
 * Prunes unused data items from a designer document's controller element, using a process-wide
 * registry of data items recorded as used. ConvertDesigner takes the root's child named
 * DataProvidersBaseFriendlyName in the OpcClient namespace and requires its designer type
 * attribute to mention DataSourceContainer. It then reads that element's site name and removes
 * each data item under DataItemListFriendlyName whose site name ConvertedObjectsState does not
 * list for that controller; a data item is an element with the same qualified name. Items must be
 * recorded through AddConvertedDataItem before this converter runs, or every named data item of
 * the controller is removed.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.40.250")]
    public class RemoveUnusedDataItemsConverter : XmlConverter
    {
        /// <summary>
        /// The designer's type attribute and its namespace (the serializer's), the controller
        /// namespace, as the other converters and the driver file reader name them, and the
        /// controller's and its data item list's elements.
        /// </summary>
        private const string TypeAttributeName = UriConstants.TypeAttributeName;
        private const string DesignerNamespace = Peldevio.ApplicationFramework.Common.Constants.SerializerConstants.SerializerNamespace;
        private const string OpcClientNamespace = "Peldevio.ApplicationFramework.Tools.OpcClient";
        private const string DataProvidersBaseFriendlyName = nameof(DataProvidersBaseFriendlyName);
        private const string DataItemListFriendlyName = nameof(DataItemListFriendlyName);

        /// <summary>
        /// Set by ConvertDesigner on each call and read by ShouldProcess, so ShouldProcess only
        /// works after that assignment and with a non-null element.
        /// </summary>
        private XElement mainElement;

        private bool ShouldProcess
        {
            get
            {
                var typeAttribute = mainElement.Attribute(XName.Get(TypeAttributeName, DesignerNamespace));
                if (typeAttribute == null)
                {
                    return false;
                }

                // A substring test: any type value containing DataSourceContainer anywhere passes.
                return typeAttribute.Value.Contains(nameof(DataSourceContainer));
            }
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            mainElement = document.Root.Element(XName.Get(DataProvidersBaseFriendlyName, OpcClientNamespace));

            if (mainElement == null || !ShouldProcess)
            {
                return false;
            }

            var attrSite = mainElement.Attribute(XName.Get(XmlConverterManager.SiteNameAttributeName));
            if (attrSite == null)
            {
                // Without a site name there is no controller key to look items up by, so nothing
                // is removed, yet the method still returns true.
                return true;
            }

            var dataItemList = mainElement.Element(XName.Get(DataItemListFriendlyName));
            if (dataItemList == null)
            {
                return true;
            }

            // ToList takes a snapshot so that removing elements inside the loop does not disturb
            // the sequence being walked.
            foreach (var dataItem in dataItemList.Elements(XName.Get(DataProvidersBaseFriendlyName, OpcClientNamespace)).ToList())
            {
                var attrName = dataItem.Attribute(XName.Get(XmlConverterManager.SiteNameAttributeName));
                if (attrName == null)
                {
                    // Items without a site name are kept.
                    continue;
                }

                // An unknown controller counts as no item used, so each named item of it is
                // removed.
                if (!ConvertedObjectsState.IsDataItemUsed(attrSite.Value, attrName.Value))
                {
                    dataItem.Remove();
                }
            }

            return true;
        }
    }

    public static class ConvertedObjectsState
    {
        private static readonly System.Collections.Generic.IDictionary<string, System.Collections.Generic.List<string>> ConvertedObjects =
            new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();

        public static void AddConvertedDataItem(string controllerName, string dataItemName)
        {
            // Null or empty names are ignored, and a name already listed for a controller is not
            // added twice.
            if (string.IsNullOrEmpty(controllerName) || string.IsNullOrEmpty(dataItemName))
            {
                return;
            }

            if (!ConvertedObjects.ContainsKey(controllerName))
            {
                ConvertedObjects.Add(controllerName, new System.Collections.Generic.List<string>());
            }

            if (ConvertedObjects[controllerName].Contains(dataItemName))
            {
                return;
            }

            ConvertedObjects[controllerName].Add(dataItemName);
        }

        public static bool IsDataItemUsed(string controllerName, string dataItemName)
        {
            // Lookups use the default case-sensitive string comparison of the dictionary and the
            // list.
            if (!ConvertedObjects.ContainsKey(controllerName))
            {
                return false;
            }

            return ConvertedObjects[controllerName].Contains(dataItemName);
        }
    }
}
