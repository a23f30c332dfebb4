/*
 * Holds the three XML files a security merge works on: the template and extension configuration
 * files plus the template settings file. SecurityMerger sets them before its commands run.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security
{
    [Export(typeof(ISecuritySettings))]
    class SecuritySettings : ISecuritySettings
    {
        public XmlFileInfo TemplateSecurityFile { get; set; }
        public XmlFileInfo ExtensionSecurityFile { get; set; }
        public XmlFileInfo TemplateSecuritySettingsFile { get; set; }
    }
}
