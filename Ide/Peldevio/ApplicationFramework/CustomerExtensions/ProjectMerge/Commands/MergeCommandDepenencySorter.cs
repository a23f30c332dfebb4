using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Sorting;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands
{
  /// <summary>
  /// Sorts a list of <see cref="IMergeCommand"/>s according to the <see cref="IExportMergeCommandMetaData.DependentUpon"/>
  /// </summary>
  public static class MergeCommandDepenencySorter
  {
    private class CommandNode : SortableNodeBase<Lazy<IMergeCommand, IExportMergeCommandMetaData>>
    {
      public CommandNode(Lazy<IMergeCommand, IExportMergeCommandMetaData> data) : base(data)
      {
      }
    }

    /// <summary>
    /// Sorts a list of <see cref="IMergeCommand"/>s according to the <see cref="IExportMergeCommandMetaData.DependentUpon"/>
    /// </summary>
    /// <param name="commands">The list of merge commands to sort.</param>
    /// <returns>The sorted list of merge commands.</returns>
    public static IEnumerable<Lazy<IMergeCommand, IExportMergeCommandMetaData>> Sort(IEnumerable<Lazy<IMergeCommand, IExportMergeCommandMetaData>> commands)
    {
      // Materialised into an array so each node is created once and the dependency lookups refer
      // to the same node instances.
      var sortableNodes = commands.Select(c => new CommandNode(c)).ToArray();
      for (int i = 0; i < sortableNodes.Length; i++)
      {
        var node = sortableNodes[i];

        var dependencies = node.Data.Metadata.DependentUpon;
        // Dependencies are matched on the exact CommandType; a listed type with no exported
        // command adds nothing.
        node.AddDependencyRange(sortableNodes.Where(s => dependencies.Any(d => d == s.Data.Metadata.CommandType)));
      }

      // The result depends on TopologicalSorter to place each node after the nodes it depends on.
      return TopologicalSorter.Sort(sortableNodes);
    }
  }
}
