/*
 * Merges the message library file of the template and extension projects with the XML strategy,
 * and is exported as a merger that may run in parallel. It supplies only the file name. The
 * constructor hands the IXmlMergeCommand family and the text library settings to FileMergeBase,
 * which performs the merge.
 */
using System.ComponentModel.Composition;
using System.IO;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.TextLibrary;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

[TypeSet(typeof(MessageLibrary))]
[ExportMerger(
    typeof(IMerger),
    typeof(MessageLibraryMerger),
    MergeStrategy.Xml,
    MergeExecution.Parallell)]
internal class MessageLibraryMerger : FileMergeBase
{
    /// <summary>
    /// The file name is derived from the MessageLibrary type's base name with the Peldevio
    /// extension, so it follows that type's naming.
    /// </summary>
    private static readonly string MessageLibraryFilePath = Path.ChangeExtension(
        DesignerProjectItem.GetBaseNameFromType(typeof(MessageLibrary)),
        FileInfo.PeldevioFileExtension);

    /// <summary>
    /// GetFamilyCommands is called once, when MEF creates the merger. TextLibraryMergeCommand
    /// imports the same ITextLibrarySettings type and belongs to this command family.
    /// </summary>
    [ImportingConstructor]
    public MessageLibraryMerger(
        IDirectoryService directoryService,
        IFileInfoFactory fileInfoFactory,
        IMergeCommandsProvider commandsProvider,
        ITextLibrarySettings settings)
        : base(directoryService, fileInfoFactory, commandsProvider.GetFamilyCommands<IXmlMergeCommand>(),
        settings)
    {
    }

    /// <summary>
    /// Returns the name computed once for the type, so every merge uses a file of the same name,
    /// relative to each project.
    /// </summary>
    protected override string XmlFileName
    {
        get
        {
            return MessageLibraryFilePath;
        }
    }
}
