using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Sorting;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes
{
    /// <summary>
    /// Exported as a MEF metadata attribute, so its public properties become the
    /// IExportMergerMetaData view that the dependency sorter reads through Lazy metadata.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ExportMergerAttribute : ExportAttribute, IExportMergerMetaData
    {
        private readonly MergeStrategy _strategy;

        private readonly Type _target;

        private readonly MergeExecution _mergeExecution;

        private readonly IEnumerable<Type> _dependentUpon;

        /// <summary>
        /// Exports a merger that runs in sequence, with no dependencies.
        /// </summary>
        public ExportMergerAttribute(Type contractType, Type target, MergeStrategy strategy)
                : this(contractType, target, strategy, MergeExecution.Sequence)
        {
        }

        /// <param name="contractType">The contractType is typically <see cref="IMergable{TSelf}"/>. This overloaded
        /// constructor allows the user to specify the type of contract.
        /// This leaves the doors open
        /// for merging classes whereby an interface doesn't make sense.
        /// </param>
        public ExportMergerAttribute(Type contractType, Type target, MergeStrategy strategy,
                                     MergeExecution mergeExecution, params Type[] dependentUpon)
                : base(contractType)
        {
            _target = target;
            _strategy = strategy;
            _mergeExecution = mergeExecution;
            // Stored as given; with no dependencies passed this is an empty array, and the sorter
            // then adds no dependencies for this merger.
            _dependentUpon = dependentUpon;
        }

        /// <summary>
        /// This indicates which MergeStrategy the merger supports.
        /// </summary>
        public MergeStrategy Strategy
        {
            get { return _strategy; }
        }

        /// <summary>
        /// This is the type the merger supports.
        /// </summary>
        public Type Target
        {
            get { return _target; }
        }

        /// <summary>
        /// Indicates when the merger is executed.
        /// </summary>
        public MergeExecution Execution
        {
            get { return _mergeExecution; }
        }

        /// <summary>
        /// Implementor of the MEF contract which defines this attribute will be applied after the
        /// specified types have been merged. Any types which are specified here will be
        /// assured to be applied prior.
        /// </summary>
        public IEnumerable<Type> DependentUpon
        {
            get { return _dependentUpon; }
        }
    }

    /// <summary>
    /// Orders lazily exported mergers so that each one comes after the mergers whose Target appears
    /// in its DependentUpon list.
    /// </summary>
    public static class MergerDepenencySorter<T>
    {
        public static IEnumerable<Lazy<T, IExportMergerMetaData>> Sort(IEnumerable<Lazy<T, IExportMergerMetaData>> mergers)
        {
            // Materialised into an array so every node instance stays the same while dependencies
            // are wired between them.
            var nodes = mergers.Select(s => new MergerNode(s)).ToArray();
            for (var i = 0; i < nodes.Length; i++)
            {
                var sortableNode = nodes[i];
                var merger = sortableNode;
                // The next loop adds the depdendencies from the ITypeMerger to the appropriate MergerNodes base on the discovered dependencies.
                var dependentUpon = merger.Data.Metadata.DependentUpon;

                // Matches on Target, not on merger type, so several mergers sharing a target all
                // become dependencies; a listed type with no merger is ignored. A merger listing
                // its own target depends on itself.
                merger.AddDependencyRange(nodes.Where(s => dependentUpon.Any(t => t == s.Data.Metadata.Target)));
            }

            // Ordering and cycle handling are left to TopologicalSorter.
            return TopologicalSorter.Sort(nodes);
        }

        private class MergerNode : SortableNodeBase<Lazy<T, IExportMergerMetaData>>
        {
            public MergerNode(Lazy<T, IExportMergerMetaData> s)
                    : base(s)
            {
            }
        }
    }
}
