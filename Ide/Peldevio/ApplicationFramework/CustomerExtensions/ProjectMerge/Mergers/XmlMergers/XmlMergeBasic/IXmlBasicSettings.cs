/*
 * Holds the template and extension XML files and a flag for removing all extension items during a
 * basic XML merge.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    using IO;

    public interface IXmlBasicSettings
    {
        XmlFileInfo TemplateXml { get; set; }

        XmlFileInfo ExtensionXml { get; set; }

        bool RemoveAllExtensionItems { get; set; }
    }
}
