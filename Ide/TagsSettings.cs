/*
 * A property bag exported through MEF as ITagsSettings. TagsMerger assigns every property before
 * the tag commands run, and no value is checked here.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags;

[Export(typeof(ITagsSettings))]
internal class TagsSettings : ITagsSettings
{
    public XmlFileInfo TemplateTagsFile { get; set; }

    public XmlFileInfo ExtensionTagsFile { get; set; }

    public XmlFileInfo TemplateControllerRunTimeSettingsFile { get; set; }

    public XmlFileInfo ExtensionControllerRunTimeSettingsFile { get; set; }

    /// <summary>
    /// TagsMerger stores deferred queries in these two properties, so each enumeration creates new
    /// file entries.
    /// </summary>
    public IEnumerable<XmlFileInfo> TempleteControllerFiles { get; set; }

    public IEnumerable<XmlFileInfo> ExtensionControllerFiles { get; set; }

    public XmlFileInfo TemplateProjectFileInfo { get; set; }
}
