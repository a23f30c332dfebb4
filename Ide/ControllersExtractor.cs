/*
 * Reads controller XML files and copies extension data items between controller documents. The
 * three query methods each look only at the first Controllers, PublicController or Controller
 * element, and they throw if that element is absent. AddExtensionDataItemsToTemplateController
 * takes the DataItem elements in templateController that are marked as extension elements. It
 * renames them after the highest ItemN number already used in extensionController, so the names do
 * not clash, and then adds them to extensionController's first DataItems element.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors;

[Export(typeof(IControllersExtractor))]
internal class ControllersExtractor : XmlExtractorBase, IControllersExtractor
{
    private const string IsPublicAttributeName = "IsPublic";

    /// <summary>
    /// Builds a new XName on every get: Name in the Peldevio namespace.
    /// </summary>
    private static XName PeldevioName
    {
        get { return XmlNamespaces.Peldevio + "Name" /* Do not localize */; }
    }

    [ImportingConstructor]
    public ControllersExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifierProvider)
        : base(xmlExtensionIdentifierProvider)
    {
    }

    public bool IsExtenstionControllerFile(XDocument xDocument)
    {
        var controllerElements = xDocument.Descendants("Controllers" /* Do not localize */);
        // First throws InvalidOperationException when there is no Controllers element, and any
        // further Controllers elements are ignored.
        return XmlExtensionIdentifyer.IsExtensionElement(controllerElements.First());
    }

    public string GetControllerName(XDocument xDocument)
    {
        var publicControllerElement = xDocument.Descendants("PublicController" /* Do not localize */).First();
        // If the element has no Name attribute in the Peldevio namespace, reading Value throws a
        // NullReferenceException.
        var nameAttribute = publicControllerElement.Attribute(PeldevioName);
        var controllerName = nameAttribute.Value;

        return controllerName;
    }

    public bool IsPublicController(XDocument xDocument)
    {
        var publicControllerElement = xDocument.Descendants("Controller" /* Do not localize */).First();
        var isPublicAttribute = publicControllerElement.Attribute("IsPublic" /* Do not localize */);
        // A missing attribute counts as public. The comparison is exact, so "True" or "1" gives
        // false.
        if (isPublicAttribute != null)
        {
            return isPublicAttribute.Value == "true" /* Do not localize */;
        }

        return true;
    }

    public void AddExtensionDataItemsToTemplateController(XDocument templateController, XDocument extensionController)
    {
        var extensionDataItems = extensionController.Descendants("DataItems" /* Do not localize */);

        // Example: if the extension already has Item3 and Item7, the maximum is 7, and two copied
        // items become Item8 and Item9. A DataItems element with no DataItem children gives 0
        // through DefaultIfEmpty.
        var maxItemName = 0;
        if (extensionDataItems.Any())
        {
            // Get the maximum nameing number.
            maxItemName = extensionDataItems.Elements("DataItem" /* Do not localize */)
                .Select(element => element.Attribute(PeldevioName).Value)
                .Select(
                    itemName =>
                        {
                            int itemNamingIndex;
                            // Skips the four-character prefix, so "Item12" gives 12. A non-numeric
                            // remainder leaves 0, and a name shorter than four characters makes
                            // Substring throw.
                            int.TryParse(itemName.Substring(4), out itemNamingIndex);
                            return itemNamingIndex;
                        })
                .DefaultIfEmpty()
                .Max();
        }

        // This query is deferred, so it runs again at Any, at the foreach and at the final Add.
        var extensionDataItemElements =
            templateController.Descendants("DataItems" /* Do not localize */).Elements("DataItem" /* Do not localize */)
                    .Where(IsExtensionDataItem);
        // Returns before any DataItems element is created, so an extension controller with nothing
        // to receive stays unchanged.
        if (!extensionDataItemElements.Any())
        {
            return;
        }

        foreach (var extensionDataMapping in extensionDataItemElements)
        {
            // Pre-increment, so the first renamed item gets maximum plus one. The rename changes
            // the elements inside templateController itself.
            extensionDataMapping.SetAttributeValue(PeldevioName, string.Format("Item{0}", ++maxItemName));
        }

        // extensionDataItems is deferred, so after this empty DataItems element is added, First
        // below finds it instead of throwing.
        if (!extensionDataItems.Any())
        {
            extensionController.Descendants("Controller" /* Do not localize */).First().Add(new XElement("DataItems" /* Do not localize */));
        }

        // The elements still have a parent in templateController, so LINQ to XML adds clones and
        // the template keeps its renamed originals.
        extensionDataItems.First().Add(extensionDataItemElements);
    }

    private bool IsExtensionDataItem(XElement dataMapping)
    {
        return XmlExtensionIdentifyer.IsExtensionElement(dataMapping);
    }
}
