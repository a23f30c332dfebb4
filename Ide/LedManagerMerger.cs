using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.Tools.Leds;

/// <summary>
/// merger for merging led manager.
/// </summary>
[TypeSet(new[] { typeof(LedManager) })]
[ExportMerger(typeof(IMerger), typeof(LedManagerMerger),
    MergeStrategy.Xml, MergeExecution.Parallell)]
internal class LedManagerMerger : XmlMergerBase<LedManager>
{
    /// <summary>
    /// default ctor for MEF
    /// </summary>
    /// <param name="iDirectoryService"></param>
    /// <param name="iFileInfoFactory"></param>
    /// <param name="extensionIdentifierProvider"></param>
    [ImportingConstructor]
    public LedManagerMerger(IDirectoryService iDirectoryService, IFileInfoFactory iFileInfoFactory, IXmlExtensionIdentifierProvider extensionIdentifierProvider)
        : base(iDirectoryService, iFileInfoFactory, extensionIdentifierProvider)
    {
    }
}
