/*
 * Holds the template and extension security files and the template's security settings file for
 * the security merge.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Security
{
    using IO;

    public interface ISecuritySettings
    {
        XmlFileInfo TemplateSecurityFile { get; set; }
        XmlFileInfo ExtensionSecurityFile { get; set; }
        XmlFileInfo TemplateSecuritySettingsFile { get; set; }
    }
}
