/*
 * Decides whether a datalogger XML file was added by the extension project. It looks for a Root
 * element whose XAML x:Type attribute starts with the DataLogger type name, then asks the
 * inherited extension identifier whether that element is an extension element.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Datalogger;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

[Export(typeof(IDataloggerExtractor))]
internal class DataloggerExtractor : XmlExtractorBase, IDataloggerExtractor
{
    [ImportingConstructor]
    public DataloggerExtractor(IXmlExtensionIdentifierProvider identifier)
        : base(identifier)
    {
    }

    public bool IsExtensionDatalogger(XmlFileInfo fileInfo)
    {
        // File is not an DataLogger => no override
        XNamespace xamlNameSpaceName = "http://schemas.microsoft.com/winfx/2006/xaml";

        // StartsWith is used rather than equality, so a type string that continues past the
        // DataLogger type name still matches.
        XElement extensionType = fileInfo.XmlFile.Descendants("Root").FirstOrDefault(
                element =>
                    element.Attribute(xamlNameSpaceName + "Type").Value.StartsWith(
                        typeof(Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger).ToString()));

        // If no matching Root element exists, the result is false.
        return extensionType != null ? XmlExtensionIdentifyer.IsExtensionElement(extensionType) : false;
    }
}
