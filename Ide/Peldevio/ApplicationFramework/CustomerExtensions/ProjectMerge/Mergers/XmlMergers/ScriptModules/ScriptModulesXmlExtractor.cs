/*
 * Tells whether a script module file is an extension module by inspecting its XML. Only
 * XmlFileInfo inputs are examined, and any other FileInfo yields false. The final decision is
 * delegated to the XmlExtensionIdentifyer from XmlExtractorBase.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.Tools.ScriptModule;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ScriptModules
{
    [Export(typeof(IScriptModulesXmlExtractor))]
    class ScriptModulesXmlExtractor : XmlExtractorBase, IScriptModulesXmlExtractor
    {
        [ImportingConstructor]
        public ScriptModulesXmlExtractor(IXmlExtensionIdentifierProvider extensionIdentifierProvider) : base(extensionIdentifierProvider)
        {
        }

        public bool IsScriptModuleAnExtensionModule(FileInfo fileInfo)
        {
            if (!(fileInfo is XmlFileInfo xmlFileInfo))
            {
                return false;
            }

            var xDocument = xmlFileInfo.XmlFile;
            // The object type attribute is read in the root element's namespace, while the
            // extension screen identifier attribute is looked up without a namespace.
            var xNamespace = xDocument.Root.Name.Namespace;
            // First takes the earliest script module object that carries the extension screen
            // identifier attribute. If there is none, the module is not an extension module.
            XElement screenElement = xDocument.Descendants(XmlElements.ObjectOf)
                .Where(s => s.Attribute(xNamespace + XmlElements.ObjectType).Value.StartsWith(typeof(ScriptModule).ToString()))
                .FirstOrDefault(s => s.Attribute(XmlElements.ExtensionScreenIdentifierAttributeName) != null);

            return screenElement != null && XmlExtensionIdentifyer.IsExtensionElement(screenElement);
        }
    }
}
