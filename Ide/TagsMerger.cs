/*
 * Merges the tag files of a template project and an extension project. Each merge first fills
 * ITagsSettings with file entries for both projects: the tag file, the controller runtime-settings
 * file, one entry for each controller that file lists, and the template project file. It then
 * hands control to MergerBase with the ITagsCommand family taken from the provider in the
 * constructor. Both projects use the same file names, and only the project folder differs.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Tags.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Tools.OpcClient;

using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(typeof(DataSourceContainer), typeof(GlobalController))]
[ExportMerger(
    typeof(IMerger),
    typeof(TagsMerger),
    MergeStrategy.Xml,
    MergeExecution.Parallell)]
internal class TagsMerger : MergerBase
{
    /// <summary>
    /// Tag file name taken from a string resource plus the Peldevio extension. It is the same in
    /// both projects, only the folder differs.
    /// </summary>
    private static readonly string TagsFileName = string.Concat(StringResources.Lookup(11859), FileInfo.PeldevioFileExtension);

    /// <summary>
    /// All seven properties are assigned in ExecuteMergeCommands before the base merge runs.
    /// </summary>
    private readonly ITagsSettings tagsSettings;

    private readonly IControllerRunTimeSettingsExtractor controllerRunTimeSettingsExtractor;

    /// <summary>
    /// Only the ITagsCommand family is requested from the provider, and it is fetched once, when
    /// the merger is created.
    /// </summary>
    [ImportingConstructor]
    public TagsMerger(
        IDirectoryService directoryService,
        IFileInfoFactory fileInfoFactory,
        IMergeCommandsProvider commandsProvider,
        ITagsSettings tagsSettings,
        IControllerRunTimeSettingsExtractor controllerRunTimeSettingsExtractor)
        : base(directoryService, fileInfoFactory, commandsProvider.GetFamilyCommands<ITagsCommand>())
    {
        this.tagsSettings = tagsSettings;
        this.controllerRunTimeSettingsExtractor = controllerRunTimeSettingsExtractor;
    }

    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        // The tag file sits directly in each project folder, so its path is that folder joined
        // with TagsFileName.
        var extensionTagsFilePath = Path.Combine(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, TagsFileName);
        tagsSettings.ExtensionTagsFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(extensionTagsFilePath);

        var templateTagsFilePath = Path.Combine(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, TagsFileName);
        tagsSettings.TemplateTagsFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(templateTagsFilePath);

        // The runtime-settings file name comes from a string resource and is joined to the project
        // folder in the same way for both projects.
        var extensionRunTimeSettingsFilePath = Path.Combine(
            mergeProjectsInfo.ExtensionInfo.ProjectFolderPath,
            StringResources.Lookup(11889));
        tagsSettings.ExtensionControllerRunTimeSettingsFile =
            FileInfoFactory.CreateFileInfo<XmlFileInfo>(extensionRunTimeSettingsFilePath);

        var templateRunTimeSettingsFilePath = Path.Combine(
            mergeProjectsInfo.TemplateInfo.ProjectFolderPath,
            StringResources.Lookup(11889));
        tagsSettings.TemplateControllerRunTimeSettingsFile =
            FileInfoFactory.CreateFileInfo<XmlFileInfo>(templateRunTimeSettingsFilePath);

        // These lines must run after the runtime-settings entries are set, because they read them.
        // XmlFile is accessed now, but the Controller elements are walked only when something
        // enumerates the sequence.
        tagsSettings.ExtensionControllerFiles = GetControllerFiles(tagsSettings.ExtensionControllerRunTimeSettingsFile);
        tagsSettings.TempleteControllerFiles = GetControllerFiles(tagsSettings.TemplateControllerRunTimeSettingsFile);
        // TemplateProjectFile is taken from the base class.
        tagsSettings.TemplateProjectFileInfo = TemplateProjectFile;

        // The tag commands run only after every settings property is in place.
        return base.ExecuteMergeCommands(mergeProjectsInfo);
    }

    /// <summary>
    /// Builds one file entry per Controller element, named ControllerName plus the Peldevio
    /// extension and placed in the same folder as the settings file. The sequence is deferred, so
    /// it is rebuilt each time it is enumerated.
    /// </summary>
    private IEnumerable<XmlFileInfo> GetControllerFiles(XmlFileInfo controllerRunTimeSettingsFile)
    {
        // Example: a settings file in folder Proj that lists a Controller with ControllerName Main
        // gives the path Proj\Main plus the Peldevio extension. A Controller without
        // ControllerName throws during enumeration, not here.
        return controllerRunTimeSettingsExtractor.GetControllers(controllerRunTimeSettingsFile.XmlFile)
            .Select(controller => controllerRunTimeSettingsExtractor.GetControllerName(controller))
            .Select(
                controllerName => FileInfoFactory.CreateFileInfo<XmlFileInfo>(
                    Path.Combine(
                        Path.GetDirectoryName(controllerRunTimeSettingsFile.Path),
                        string.Concat(controllerName, FileInfo.PeldevioFileExtension))));
    }
}
