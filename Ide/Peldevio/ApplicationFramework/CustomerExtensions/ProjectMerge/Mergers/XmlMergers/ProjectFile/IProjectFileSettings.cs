/*
 * Holds what the project file merge works on: the template and extension project and terminal
 * files, and the filenames from previous merges. It also holds the template's forced parent screen
 * and its project settings.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile
{
    using System.Collections.Generic;
    using IO;
    using Interfaces;

    public interface IProjectFileSettings
    {
        XmlFileInfo TemplateProjectFile { get; set; }

        XmlFileInfo ExtensionProjectFile { get; set; }

        XmlFileInfo TemplateTerminalFile { get; set; }

        XmlFileInfo ExtensionTerminalFile { get; set; }

        IEnumerable<string> PreviousMergeFilenames { get; set; }

        ITemplateScreen TemplateProjectForcedParentScreen { get; set; }

        ITemplateProjectSettings TemplateProjectSettings { get; set; }
    }
}
