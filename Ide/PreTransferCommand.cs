/*
 * Merge command for pre-transfer elements. All merging is inherited from
 * TransferCommandsMergeBase, and this class only tells it which elements to read from a project
 * file, through the extractor's pre-transfer selection.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;

/// <summary>
/// Exported with its own type as the second argument, together with the merge and project file
/// command interfaces.
/// </summary>
[ExportMergeCommand(
     typeof(IMergeCommand),
     typeof(PreTransferCommand),
     typeof(IProjectFileCommand))]
internal class PreTransferCommand : TransferCommandsMergeBase
{
    [ImportingConstructor]
    public PreTransferCommand(
        IProjectFileSettings projectFileSettings,
        IProjectFileTransferCommandsExtractor projectFileCommandTransferCommandsExtractor) : base(
        projectFileSettings,
        projectFileCommandTransferCommandsExtractor)
    {
    }

    /// <summary>
    /// transferCommandsExtractor is the base-class member, built from the extractor passed to the
    /// constructor.
    /// </summary>
    protected override IEnumerable<XElement> SelectTransferCommands(XmlFileInfo xmlFile) => 
        transferCommandsExtractor.ExtractPreTransferElements(projectFileXml: xmlFile);
}
