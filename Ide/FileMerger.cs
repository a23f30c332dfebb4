using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

/// <summary>
/// Base for mergers that carry whole files over instead of merging their content. Both project
/// files are loaded first (see MergerBase), then ExecuteMerge decides which files go to the output.
/// </summary>
abstract class FileMerger : MergerBase
{
  protected FileMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory)
    : base(directoryService, fileInfoFactory)
  { }

  /// <summary>File names in the template project's folder given to ShouldMerge.</summary>
  protected IEnumerable<string> SourceAssemblyFilenames { get; private set; } = new string[0];

  /// <summary>File names in the extension project's folder given to ShouldMerge.</summary>
  protected IEnumerable<string> TargetAssemblyFilenames { get; private set; } = new string[0];

  protected abstract MergeResult ExecuteMerge(MergeProjectsInfo mergeProjectsInfo);

  protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
  {
    return ExecuteMerge(mergeProjectsInfo);
  }

  /// <summary>
  /// Reads the file names of the folder in the template and in the extension project; there is
  /// something to merge only when the extension project has that folder.
  /// </summary>
  protected bool ShouldMerge(MergeProjectsInfo project, string folder)
  {
    string sourceFolder = Path.Combine(project.TemplateInfo.ProjectFolderPath, folder);
    string targetFolder = Path.Combine(project.ExtensionInfo.ProjectFolderPath, folder);
    SourceAssemblyFilenames = FileNames(sourceFolder);
    TargetAssemblyFilenames = FileNames(targetFolder);
    return DirectoryService.DirectoryExists(targetFolder);
  }

  /// <summary>A result that carries the named files of the folder over.</summary>
  protected MergeResult GetMergeResult(string[] fileNames, string folder)
  {
    var mergeResult = new MergeResult();
    foreach (var fileName in fileNames)
      mergeResult.AddFileToMerge(FileInfoFactory.CreateFileInfo(Path.Combine(folder, fileName)));
    return mergeResult;
  }

  private string[] FileNames(string folder)
  {
    return DirectoryService.DirectoryExists(folder)
      ? DirectoryService.GetFiles(folder).Select(Path.GetFileName).ToArray()
      : new string[0];
  }
}
