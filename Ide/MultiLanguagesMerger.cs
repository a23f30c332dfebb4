/*
 * Prepares the shared multi-language settings and then runs the multi-language command family
 * through MergerBase. For each merge it builds the template and extension file paths from the
 * project folders and the multi-language server file name. It loads both files as XmlFileInfo into
 * the settings and resets ExtensionKeys to an empty set. The commands read these settings, so this
 * setup must finish before the base call runs them.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using System.IO;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(new[] { typeof(MultiLanguageServer) })]
[ExportMerger(typeof(IMerger), typeof(MultiLanguagesMerger), MergeStrategy.Xml)]
internal class MultiLanguagesMerger : MergerBase
{
    // string.Concat appends the extension to the base name exactly as given, without touching any
    // extension already present.
    private static readonly string FileName =
        string.Concat(DesignerProjectItem.GetBaseNameFromType(typeof (MultiLanguageServer)),
                                FileInfo.PeldevioFileExtension);

    private readonly IMultiLanguagesSettings _multiLanguagesSettings;

    [ImportingConstructor]
    public MultiLanguagesMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory,
        IMergeCommandsProvider mergeCommandsProvider, IMultiLanguagesSettings multiLanguagesSettings)
        : base(
            directoryService, fileInfoFactory,
            mergeCommandsProvider.GetFamilyCommands<IMultiLanguagesCommand>())
    {
        _multiLanguagesSettings = multiLanguagesSettings;
    }

    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        string templateFileName = Path.Combine(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, FileName);
        string extensionFileName = Path.Combine(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, FileName);

        // Both files are created before any command runs, because commands read them from the
        // settings rather than receiving them as arguments.
        _multiLanguagesSettings.TemplateMultiLanguagesFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(templateFileName);
        _multiLanguagesSettings.ExtensionMultiLanguagesFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(extensionFileName);

        // A fresh set for each merge keeps keys from an earlier merge from carrying over.
        _multiLanguagesSettings.ExtensionKeys = new HashSet<string>();

        return base.ExecuteMergeCommands(mergeProjectsInfo);
    }
}
