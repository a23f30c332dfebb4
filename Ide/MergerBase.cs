/*
 * Base class for mergers. It finds the single project file in the extension folder and in the
 * template folder, then runs a list of merge commands and folds each command's result into one
 * MergeResult. IMerger.Execute calls Run, which loads both project files before any command runs.
 * ExtensionProjectFile and TemplateProjectFile are therefore null until the first run and are
 * replaced on every later run. Derived classes supply the commands through the constructor and may
 * override ExecuteMergeCommands.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Common.Utilities;

#endregion

internal abstract class MergerBase : IMerger
{
    private readonly IDirectoryService directoryService;
    private readonly IFileInfoFactory fileInfoFactory;

    private XmlFileInfo extensionProjectFile;
    private XmlFileInfo templateProjectFile;
    private readonly IEnumerable<IMergeCommand> commands;

    /// <summary>
    /// Passes an empty command array, so ExecuteMergeCommands returns a new, empty MergeResult.
    /// </summary>
    protected MergerBase(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory) 
        : this(directoryService, fileInfoFactory, new IMergeCommand[0])
    {
    }

    protected MergerBase(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IEnumerable<IMergeCommand> commands)
    {
        this.commands = new List<IMergeCommand>();
        this.fileInfoFactory = fileInfoFactory;
        this.directoryService = directoryService;
        this.commands = commands;
    }

    private IEnumerable<IMergeCommand> Commands
    {
        get
        {
            return this.commands;
        }
    }

    protected IDirectoryService DirectoryService
    {
        get
        {
            return this.directoryService;
        }
    }

    protected IFileInfoFactory FileInfoFactory
    {
        get
        {
            return this.fileInfoFactory;
        }
    }

    protected XmlFileInfo ExtensionProjectFile
    {
        get
        {
            return this.extensionProjectFile;
        }
    }

    protected XmlFileInfo TemplateProjectFile
    {
        get
        {
            return this.templateProjectFile;
        }
    }

    /// <summary>
    /// Commands run in the order the sequence yields them. Each result is aggregated as soon as its
    /// command returns.
    /// </summary>
    protected virtual MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        var result = new MergeResult();

        foreach (var command in this.Commands)
        {
            var mergeResult = command.Execute();
            result.AggregateMergeResult(mergeResult, mergeProjectsInfo);
        }

        return result;
    }

    protected MergeResult Run(MergeProjectsInfo mergeProjectsInfo)
    {
        this.LoadProjectFiles(mergeProjectsInfo);

        return this.ExecuteMergeCommands(mergeProjectsInfo);
    }

    /// <summary>
    /// This is an explicit interface implementation, so it can be called only through an IMerger
    /// reference. Derived classes call Run instead.
    /// </summary>
    MergeResult IMerger.Execute(MergeProjectsInfo mergeProjectsInfo)
    {
        return this.Run(mergeProjectsInfo);
    }

    /// <summary>
    /// The extension file is loaded first. If that load throws, the template field keeps whatever
    /// the previous run stored.
    /// </summary>
    private void LoadProjectFiles(MergeProjectsInfo mergeProjectsInfo)
    {
        this.extensionProjectFile = this.LoadProjectFile(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath);
        this.templateProjectFile = this.LoadProjectFile(mergeProjectsInfo.TemplateInfo.ProjectFolderPath);
    }

    protected XmlFileInfo LoadProjectFile(string folderPath)
    {
        // Single throws when the folder holds no matching project file or holds more than one.
        var path = this.directoryService.GetFiles(folderPath, "*" + FileInfo.ProjectFileExtension).Single();
        var fileInfo = this.fileInfoFactory.CreateFileInfo<XmlFileInfo>(path);

        return fileInfo;
    }
}
