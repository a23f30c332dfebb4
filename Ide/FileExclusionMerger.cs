/*
 * Collects assembly file names that are in the target list but not in the source list, and builds
 * the merge result from the extension project's brand assembly folder. It returns an empty result
 * when ShouldMerge rejects that folder.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System.IO;

[ExportMerger(typeof(IMerger), typeof(FileExclusionMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
class FileExclusionMerger : FileMerger
{
  [ImportingConstructor]
  public FileExclusionMerger(IDirectoryService directoryService, IFileInfoFactory fileFactory)
    : base(directoryService,fileFactory)
  { }

  protected override MergeResult ExecuteMerge(MergeProjectsInfo project)
  {
    if(!ShouldMerge(project, BrandServiceProvider.CurrentBrandService.AssemblyFolder))
      return new MergeResult();

    // Except is a set difference using ordinal, case-sensitive string comparison: target {a.dll,
    // b.dll} minus source {a.dll} yields {b.dll}, and a repeated name appears only once.
    var differences = TargetAssemblyFilenames.Except(SourceAssemblyFilenames);

    return GetMergeResult(differences.ToArray(), Path.Combine(project.ExtensionInfo.ProjectFolderPath, BrandServiceProvider.CurrentBrandService.AssemblyFolder));
  }
}
