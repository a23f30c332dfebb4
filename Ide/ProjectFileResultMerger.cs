/*
 * Merges project files after other mergers, using their result. IResultDependentMerger.Execute
 * stores the names of files already merged in the settings, then calls Run. The
 * ExecuteMergeCommands override loads both project files, template settings, the forced parent
 * screen and both terminal files into the settings object before calling the base. The project
 * file commands given to the base read that same settings object, so the settings must be filled
 * before the base runs them.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Project = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Result = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

[ExportMerger(
     typeof(IResultDependentMerger),
     typeof(ProjectFileResultMerger),
     MergeStrategy.Xml)]
internal class ProjectFileResultMerger : MergerBase, IResultDependentMerger
{
    private readonly IProjectFileSettings _projectFileSettings;
    private readonly IProjectFileExtractor _projectFileExtractor;

    [ImportingConstructor]
    public ProjectFileResultMerger(
        IDirectoryService directoryService, 
        IFileInfoFactory fileInfoFactory, 
        IMergeCommandsProvider mergeCommandsProvider, 
        IProjectFileSettings projectFileSettings, 
        IProjectFileExtractor projectFileExtractor) : base(directoryService, fileInfoFactory, mergeCommandsProvider.GetFamilyCommands<IProjectFileCommand>())
    {
        _projectFileSettings = projectFileSettings;
        _projectFileExtractor = projectFileExtractor;
    }

    protected override Result.MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        _projectFileSettings.TemplateProjectFile = LoadProjectFile(mergeProjectsInfo.TemplateInfo.ProjectFolderPath);
        _projectFileSettings.ExtensionProjectFile = LoadProjectFile(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath);
        // The merged template is written under the extension project's file name.
        _projectFileSettings.TemplateProjectFile.DestinationFilename = _projectFileSettings.ExtensionProjectFile.FileName;
        // Template settings are taken from the template project file and parsed through
        // ReadSettingsSafe.
        _projectFileSettings.TemplateProjectSettings = Project.TemplateProjectSettings.ReadSettingsSafe(_projectFileExtractor.ExtractTemplateProjectSettings(TemplateProjectFile));
        _projectFileSettings.TemplateProjectForcedParentScreen = _projectFileExtractor.ExtractForcedParentScreenOrDefault(_projectFileSettings.TemplateProjectFile);
        // Both terminal file paths join the project folder with the terminal extension constant;
        // these files are only described here, not loaded.
        _projectFileSettings.ExtensionTerminalFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.Combine(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, ProjectFileExtensions.TerminalExtension));
        _projectFileSettings.TemplateTerminalFile = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.Combine(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, ProjectFileExtensions.TerminalExtension));
        
        // Runs the base command execution last, after every setting above is in place.
        return base.ExecuteMergeCommands(mergeProjectsInfo);
    }

    Result.MergeResult IResultDependentMerger.Execute(MergeProjectsInfo mergeProjectsInfo, Result.MergeResult mergeResult)
    {
        // Select is deferred, so the file names are read from mergeResult.MergedFiles each time
        // the property is enumerated.
        _projectFileSettings.PreviousMergeFilenames = mergeResult.MergedFiles.Select(s => s.FileName);
        return Run(mergeProjectsInfo);
    }
}
