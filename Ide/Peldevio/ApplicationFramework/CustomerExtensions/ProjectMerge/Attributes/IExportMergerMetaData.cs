/*
 * Metadata for an exported merger: its target type, its merge strategy (Xml is the only one
 * defined), whether it runs in sequence or in parallel, and the types it depends on.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes
{
    public interface IExportMergerMetaData
    {
        MergeStrategy Strategy { get; }

        Type Target { get; }

        MergeExecution Execution { get; }

        IEnumerable<Type> DependentUpon { get; }
    }

    public enum MergeExecution : int
    {
        Sequence = 0,
        Parallell = 1,
    }

    public enum MergeStrategy : int
    {
        Xml = 0,
    }
}
