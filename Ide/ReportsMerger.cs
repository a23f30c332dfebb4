/*
 * Registers the merger for the reports designer file, run in parallel under the XML strategy.
 * FileMergeBase does all the merging, using every command in the IReportsCommand family from the
 * commands provider together with the reports settings. This class only supplies the file name.
 */
using System;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Reports;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System.IO;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(new Type[] { typeof(Peldevio.ApplicationFramework.Tools.Reporting.Reports) })]
[ExportMerger(typeof (IMerger), typeof (ReportsMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
internal class ReportsMerger : FileMergeBase
{
    [ImportingConstructor]
    public ReportsMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider mergeCommandsProvider, IReportSettings settings) :
        base(directoryService, fileInfoFactory, mergeCommandsProvider.GetFamilyCommands<IReportsCommand>(), settings)
    {
    }

    protected override string XmlFileName
    {
        get { return ReportsFileName; }
    }

    // Computed once, when the class is initialised: it is the designer base name of the Reports
    // type with its extension replaced by the framework file extension.
    private static readonly string ReportsFileName = Path.ChangeExtension(DesignerProjectItem.GetBaseNameFromType(typeof (Peldevio.ApplicationFramework.Tools.Reporting.Reports)),
                                                               FileInfo.PeldevioFileExtension);
}
