/*
 * Collects the screen files kept in the template project's default folder and adds them to the
 * merge, each stamped with the extension project's GUID. Both project files are loaded, and the
 * default folder is resolved next to the template project file. Every subfolder is treated as a
 * screen group, and at most one screen file is taken from each. No merge commands run here; the
 * result only lists files to merge.
 */
using System.Linq;
using Peldevio.ApplicationFramework.Controls.ScreenTemplateBrowseControl;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using System.ComponentModel.Composition;
using System;
using System.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(default(ToggleState))]
[ExportMerger(typeof(IMerger), typeof(ScreenTemplateMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
internal class ScreenTemplateMerger : MergerBase
{
    private readonly ScreenTemplateHelper _screenTemplateHelper;
    private readonly IProjectFileExtractor _projectFileExtractor;
    private readonly IScreenExtractor _screenExtractor;

    /// <summary>
    /// The composition container uses this constructor. The other constructor lets a caller pass
    /// its own ScreenTemplateHelper.
    /// </summary>
    [ImportingConstructor]
    public ScreenTemplateMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider mergeCommandsProvider, IProjectFileExtractor projectFileExtractor, IScreenExtractor screenExtractor) :
        this(directoryService, fileInfoFactory, mergeCommandsProvider, projectFileExtractor, screenExtractor, new ScreenTemplateHelper())
    {            
    }

    public ScreenTemplateMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider mergeCommandsProvider, IProjectFileExtractor projectFileExtractor, IScreenExtractor screenExtractor, ScreenTemplateHelper screenTemplateHelper) :
        base(directoryService, fileInfoFactory)
    {
        _screenTemplateHelper = screenTemplateHelper;
        _projectFileExtractor = projectFileExtractor;
        _screenExtractor = screenExtractor;
    }

    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        MergeResult mergeResult = new MergeResult();

        XmlFileInfo templateProjectFile = LoadProjectFile(mergeProjectsInfo.TemplateInfo.ProjectFolderPath);
        XmlFileInfo extensionProjectFile = LoadProjectFile(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath);
        string defaultFolder = Path.Combine(templateProjectFile.Directory, ProjectConstants.DefaultFolder);
        // The GUID comes from the extension project, but it is written into screens read from the
        // template folder.
        Guid projectGuid = _projectFileExtractor.GetProjectGuid(extensionProjectFile);

        // Without a default folder there is nothing to collect, so an empty result is returned.
        if (!Directory.Exists(defaultFolder))
        {
            return mergeResult;
        }

        string[] screenGroups = Directory.GetDirectories(defaultFolder);

        // The order follows Directory.GetDirectories, which does not guarantee any sorting.
        for (int i = 0; i < screenGroups.Length; i++)
        {
            // Only the first match in each group is used. Further screen files in the same folder
            // are ignored, and files placed directly in the default folder are never examined.
            string file = Directory.GetFiles(screenGroups[i], FileInfo.SearcPatternAllFilesWithExtension + FileInfo.ScreenFileExtension).FirstOrDefault();

            if (file == null)
            {
                continue;
            }

            XmlFileInfo screenFileInfo = new XmlFileInfo(file);
            _screenExtractor.UpdateProjectGuid(screenFileInfo, projectGuid);
            mergeResult.AddFileToMerge(screenFileInfo);
        }
        return mergeResult;
    }
}
