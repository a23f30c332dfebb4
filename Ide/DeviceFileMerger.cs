/*
 * Registers through MEF a merger that collects device files. It reads the template project's
 * settings and the device file lists of both the template and the extension project. It then adds
 * one file to the merge result for each device of whichever project's list the settings select.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Interfaces;

[ExportMerger(typeof(IMerger), typeof(DeviceFileMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
class DeviceFileMerger : FileMerger
{
  private readonly IProjectFileExtractor _projectFileExtractor;

  [ImportingConstructor]
  public DeviceFileMerger(IDirectoryService directoryService, IFileInfoFactory fileFactory, IProjectFileExtractor dataExtractor)
    : base(directoryService, fileFactory)
  {
    _projectFileExtractor = dataExtractor;
  }

  protected override MergeResult ExecuteMerge(MergeProjectsInfo projectToMerge)
  {
    var mergeResult = new MergeResult();

    var templateProjectSettings = TemplateProjectSettings.ReadSettingsSafe(
      _projectFileExtractor.ExtractTemplateProjectSettings(TemplateProjectFile));

    // Each list is resolved against its own project's folder; for example, device name dev1 listed
    // in a template at C:\T becomes C:\T\dev1.
    var sourceDevices = _projectFileExtractor.ExtractDeviceFilenames(TemplateProjectFile).Select(s => Path.Combine(TemplateProjectFile.Directory, s)).ToArray();
    var targetDevices = _projectFileExtractor.ExtractDeviceFilenames(ExtensionProjectFile).Select(s => Path.Combine(ExtensionProjectFile.Directory, s)).ToArray();

    (templateProjectSettings.ExtensionProjectControlsSystemTab ? targetDevices : sourceDevices)
      .Each(fileToMerge =>
      {
        // The injected factory picks the FileInfo subtype from the path. When
        // ExtensionProjectControlsSystemTab is false, only the template's devices are added and
        // the extension's list is not used.
        var fileInfo = FileInfoFactory.CreateFileInfo(fileToMerge);
        mergeResult.AddFileToMerge(fileInfo);
      });

    return mergeResult;
  }
}
