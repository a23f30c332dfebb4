/*
 * Receives every exported IMerger and IResultDependentMerger from MEF, each wrapped with its
 * metadata, and serves them as two dependency-sorted sequences. One sequence holds the Xml mergers
 * run in parallel, the other holds the Xml result mergers run in sequence.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;

#endregion

[Export(typeof(IMergersProvider))]
internal class MergersProvider : IMergersProvider
{
    /// <summary>
    /// Wrapping each merger with its metadata lets the filters read Strategy and Execution without
    /// creating the merger.
    /// </summary>
    private readonly IEnumerable<Lazy<IMerger, IExportMergerMetaData>> mergers;
    private readonly IEnumerable<Lazy<IResultDependentMerger, IExportMergerMetaData>> resultMergers;

    /// <summary>
    /// With no matching exports, ImportMany supplies an empty sequence, so both getters then return
    /// empty results.
    /// </summary>
    [ImportingConstructor]
    public MergersProvider([ImportMany] IEnumerable<Lazy<IMerger, IExportMergerMetaData>> mergers,
        [ImportMany] IEnumerable<Lazy<IResultDependentMerger, IExportMergerMetaData>> resultMergers)
    {
        this.mergers = mergers;
        this.resultMergers = resultMergers;
    }

    public IEnumerable<IMerger> GetParallelMergers()
    {
        // Sorting by dependency happens before filtering. Only Parallell mergers with the Xml
        // strategy are returned.
        var sortedMergers = MergerDepenencySorter<IMerger>.Sort(this.mergers);
        // Where and Select are deferred, so the filter runs again on each enumeration, while Lazy
        // reuses the same merger instance each time.
        var filteredMerges = sortedMergers.Where(m => m.Metadata.Strategy == MergeStrategy.Xml &&
                                                      m.Metadata.Execution == MergeExecution.Parallell);
        
        // Value creates each merger lazily, on first enumeration.
        return filteredMerges.Select(m => m.Value);
    }

    public IEnumerable<IResultDependentMerger> GetResultMergers()
    {
        var sortedMergers = MergerDepenencySorter<IResultDependentMerger>.Sort(this.resultMergers);
        // Result-dependent mergers are kept only if their execution type is Sequence.
        var filteredMerges = sortedMergers.Where(m => m.Metadata.Strategy == MergeStrategy.Xml &&
                                                     m.Metadata.Execution == MergeExecution.Sequence);
        
        return filteredMerges.Select(m => m.Value);
    }
}
