using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.Tools.FunctionKey;

/// <summary>
/// merger for merging function key.
/// </summary>
[TypeSet(new[] { typeof(FunctionKeyManager) })]
[ExportMerger(typeof(IMerger), typeof(FunctionKeyManagerMerger),
    MergeStrategy.Xml, MergeExecution.Parallell)]
internal class FunctionKeyManagerMerger : XmlMergerBase<FunctionKeyManager>
{

    #region Ctor
    /// <summary>
    /// default ctor for MEF
    /// </summary>
    /// <param name="iDirectoryService"></param>
    /// <param name="iFileInfoFactory"></param>
    /// <param name="extensionIdentifierProvider"></param>
    [ImportingConstructor]
    public FunctionKeyManagerMerger(IDirectoryService iDirectoryService, IFileInfoFactory iFileInfoFactory, IXmlExtensionIdentifierProvider extensionIdentifierProvider)
        : base(iDirectoryService, iFileInfoFactory, extensionIdentifierProvider)
    {
    }
    #endregion
}
