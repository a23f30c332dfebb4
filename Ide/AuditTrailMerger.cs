using System.ComponentModel.Composition;
using System.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.Tools.AuditTrail;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

/// <summary>
/// Merger for the <see cref="AuditTrail"/> xml file of the extension and template project.
/// </summary>
[TypeSet(new[] { typeof(AuditTrail) })]
[ExportMerger(typeof(IMerger), typeof(AuditTrailMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
internal class AuditTrailMerger : FileMergeBase
{
    #region Constructors

    /// <summary>
    /// default ctor for MEF
    /// </summary>
    /// <param name="directoryService"></param>
    /// <param name="fileInfoFactory"></param>
    /// <param name="commandsProvider"></param>
    /// <param name="settings"></param>
    [ImportingConstructor]
    public AuditTrailMerger(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory, IMergeCommandsProvider commandsProvider, IAuditTrailSettings settings)
        : base(directoryService, fileInfoFactory, commandsProvider.GetFamilyCommands<IAuditTrailCommand>(), settings)
    { }

    #endregion

    /// <summary>
    /// Name of the base xml file in the extension and template project.
    /// </summary>
    protected override string XmlFileName
    {
        get { return m_mergeFileName; }
    }
    // Static, so the name is computed once for all instances. ChangeExtension replaces whatever
    // extension the base name carries instead of appending, so a base name with a dot keeps only
    // the part before its last dot.
    private static readonly string m_mergeFileName = Path.ChangeExtension(DesignerProjectItem.GetBaseNameFromType(typeof(AuditTrail)), FileInfo.PeldevioFileExtension);
}
