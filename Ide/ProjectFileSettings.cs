/*
 * Mutable holder for project files, terminal files and template data, filled by the merger and
 * read by the merge commands. Every property stays null until set.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.Interfaces;

[Export(typeof(IProjectFileSettings))]
internal class ProjectFileSettings : IProjectFileSettings
{
    public XmlFileInfo TemplateProjectFile { get; set; }
    public XmlFileInfo ExtensionProjectFile { get; set; }
    public XmlFileInfo TemplateTerminalFile { get; set; }
    public XmlFileInfo ExtensionTerminalFile { get; set; }
    /// <summary>
    /// Names of files merged by earlier mergers.
    /// </summary>
    public IEnumerable<string> PreviousMergeFilenames { get; set; }
    public ITemplateScreen TemplateProjectForcedParentScreen { get; set; }
    public ITemplateProjectSettings TemplateProjectSettings { get; set; }
}
