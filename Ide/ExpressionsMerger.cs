/*
 * Merges the expressions XML file between template and extension projects. FileMergeBase does the
 * work, using the IExpressionsCommand family (which includes ExpressionsMergeCommand) and the
 * exported IExpressionsSettings. This class only supplies the file name, built once from the
 * ExpressionManager designer base name with the project file extension.
 */
using System.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Expressions;
using Peldevio.ApplicationFramework.Tools.Expressions;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(new[] { typeof(ExpressionManager) })]
[ExportMerger(typeof (IMerger), typeof (ExpressionsMerger), MergeStrategy.Xml)]
internal class ExpressionsMerger : FileMergeBase
{
    // ChangeExtension replaces any existing extension on the base name rather than appending a
    // second one.
    private static readonly string FileName =
        Path.ChangeExtension(DesignerProjectItem.GetBaseNameFromType(typeof (ExpressionManager)),
            FileInfo.PeldevioFileExtension);

    protected override string XmlFileName
    {
        get { return FileName; }
    }
    // The settings object is handed straight to the base; this merger keeps no reference of its
    // own.
    [ImportingConstructor]
    public ExpressionsMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory
         , IMergeCommandsProvider mergeCommandsProvider,
         IExpressionsSettings expressionsSettings)
        : base(directoryService, fileInfoFactory,
            mergeCommandsProvider.GetFamilyCommands<IExpressionsCommand>(), expressionsSettings)
    {
    }
}
