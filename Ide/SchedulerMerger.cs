/*
 * Registers the merger for the scheduler designer file under the XML strategy with parallel
 * execution. FileMergeBase performs the merge using the ISchedulerCommand family from the commands
 * provider and the scheduler settings. This class contributes only the file name.
 */
using System;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Scheduler;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System.IO;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(new Type[] { typeof(Peldevio.ApplicationFramework.Tools.Scheduler.Scheduler) })]
[ExportMerger(typeof (IMerger), typeof (SchedulerMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
internal class SchedulerMerger : FileMergeBase
{
    [ImportingConstructor]
    public SchedulerMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider mergeCommandsProvider, ISchedulerSettings settings) :
        base(directoryService, fileInfoFactory, mergeCommandsProvider.GetFamilyCommands<ISchedulerCommand>(), settings)
    {
    }

    protected override string XmlFileName
    {
        get { return SchedulerFileName; }
    }

    // Computed once, when the class is initialised, from the designer base name of the Scheduler
    // type with its extension changed to the framework file extension, the same way the reports
    // merger names its file.
    private static readonly string SchedulerFileName = Path.ChangeExtension(DesignerProjectItem.GetBaseNameFromType(typeof (Peldevio.ApplicationFramework.Tools.Scheduler.Scheduler)),
                                                               FileInfo.PeldevioFileExtension);
}
