/*
 * Settings that TagsMerger fills before the tag commands run: both projects' tag and
 * runtime-settings files, the controller files each settings file lists, and the template project
 * file.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags
{
    using System.Collections.Generic;

    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

    public interface ITagsSettings
    {
        XmlFileInfo TemplateTagsFile { get; set; }

        XmlFileInfo ExtensionTagsFile { get; set; }

        XmlFileInfo TemplateControllerRunTimeSettingsFile { get; set; }

        XmlFileInfo ExtensionControllerRunTimeSettingsFile { get; set; }

        IEnumerable<XmlFileInfo> TempleteControllerFiles { get; set; }

        IEnumerable<XmlFileInfo> ExtensionControllerFiles { get; set; }

        XmlFileInfo TemplateProjectFileInfo { get; set; }
    }
}
