namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags
{
    using System.Collections.Generic;
    using ProjectMerge.IO;

    /// <summary>
    /// Holds the tag, controller and runtime settings files of both projects and the template
    /// project file.
    /// </summary>
    public interface ITagsSettings
    {
        /// <summary>
        /// Gets or sets the Template tag file.
        /// </summary>
        XmlFileInfo TemplateTagsFile { get; set; }

        /// <summary>
        /// Gets or sets the extension tag file.
        /// </summary>
        XmlFileInfo ExtensionTagsFile { get; set; }

        /// <summary>
        /// Gets or sets the Template run time settings.
        /// </summary>
        XmlFileInfo TemplateControllerRunTimeSettingsFile { get; set; }

        /// <summary>
        /// Gets or sets the extension run time settings.
        /// </summary>
        XmlFileInfo ExtensionControllerRunTimeSettingsFile { get; set; }

        /// <summary>
        /// Gets or sets all the template controller files.
        /// </summary>
        IEnumerable<XmlFileInfo> TempleteControllerFiles { get; set; }

        /// <summary>
        /// Gets or sets all the extension controller files.
        /// </summary>
        IEnumerable<XmlFileInfo> ExtensionControllerFiles { get; set; }

        /// <summary>
        /// Gets or sets the template project file.
        /// </summary>
        XmlFileInfo TemplateProjectFileInfo { get; set; }
    }
}
