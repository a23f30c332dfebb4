/*
 * Reads and extends controller runtime-settings XML. GetControllers lists the Controller elements
 * under any RunTimes element, GetControllerName reads each one's ControllerName attribute, and
 * AddController appends an element to the document root.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors;

[Export(typeof(IControllerRunTimeSettingsExtractor))]
internal class ControllerRunTimeSettingsExtractor : XmlExtractorBase, IControllerRunTimeSettingsExtractor
{
    [ImportingConstructor]
    public ControllerRunTimeSettingsExtractor(IXmlExtensionIdentifierProvider xmlExtensionIdentifierProvider)
        : base(xmlExtensionIdentifierProvider)
    {
    }

    public IEnumerable<XElement> GetControllers(XDocument doc)
    {
        return doc.Descendants("RunTimes" /* Do not localize */).Elements("Controller" /* Do not localize */);
    }

    public string GetControllerName(XElement controller)
    {
        // Throws a NullReferenceException if the controller has no ControllerName attribute.
        return controller.Attribute("ControllerName" /* Do not localize */).Value;
    }

    public void AddController(XDocument doc, XElement controller)
    {
        var root = doc.Root;
        // A document without a root element is left unchanged, and no error is raised.
        if (root != null)
        {
            root.Add(controller);
        }
    }
}
