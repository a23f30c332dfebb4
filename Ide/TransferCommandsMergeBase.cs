/*
 * Reports transfer commands found in the extension project file that have no match in the template
 * project file, as a single information status. Subclasses decide which XML elements count as
 * transfer commands, and the base compares the two selections using the extractor's equality
 * check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.ProjectFile;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;

internal abstract class TransferCommandsMergeBase : IProjectFileCommand
{



    protected readonly IProjectFileTransferCommandsExtractor transferCommandsExtractor;
    private readonly IProjectFileSettings settings;
    /// <summary>
    /// Created once in the constructor and returned by every Execute call on this instance.
    /// </summary>
    private readonly MergeResult result;



    protected TransferCommandsMergeBase(IProjectFileSettings settings, IProjectFileTransferCommandsExtractor transferCommandsExtractor)
    {
        result = new MergeResult();
        this.settings = settings;
        this.transferCommandsExtractor = transferCommandsExtractor;
    }



    MergeResult IMergeCommand.Execute()
    {
        var templateCommands = SelectTransferCommands(settings.TemplateProjectFile);
        var extensionCommands = SelectTransferCommands(settings.ExtensionProjectFile);
        // The constant hash of 0 leaves matching to AreTransferCommandEqual alone for every pair.
        // An extension command counts as unused when no template command equals it.
        var unusedCommands = extensionCommands.Except(templateCommands, transferCommandsExtractor.AreTransferCommandEqual, element => 0);
        var unusedCommandArray = unusedCommands.ToArray();

        // When every extension command has a match, the result carries no status.
        if (unusedCommandArray.Any())
        {
            result.AddMergeResultStatus(
                MergeResultStatusSeverity.Information,
                ProjectMergeTextsIde.SomeInfoInMergeWillBeNotUsed + unusedCommandArray.ToText());
        }

        return result;
    }



    protected abstract IEnumerable<XElement> SelectTransferCommands(XmlFileInfo projectFile);
}
