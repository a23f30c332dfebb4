using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands
{
  /// <summary>
  /// Provides merge commands from MEF container
  /// </summary>
  [Export(typeof(IMergeCommandsProvider))]
  public class MergeCommandsProvider : IMergeCommandsProvider
  {
    private readonly IEnumerable<Lazy<IMergeCommand, IExportMergeCommandMetaData>> commands;

    /// <summary>
    /// Initializes a new instance of the <see cref="MergeCommandsProvider"/> class.
    /// </summary>
    /// <param name="allCommands">All commands.</param>
    [ImportingConstructor]
    public MergeCommandsProvider([ImportMany] IEnumerable<Lazy<IMergeCommand, IExportMergeCommandMetaData>> allCommands)
    {
      this.commands = allCommands;
    }

    /// <summary>
    /// Gets <see cref="IMergeCommand"/>s that have a Type of <see cref="IExportMergeCommandMetaData.CommandFamily"/>
    /// </summary>
    /// <typeparam name="T">The type.</typeparam>
    /// <returns>The sorted commands of the family.</returns>
    public IEnumerable<IMergeCommand> GetFamilyCommands<T>()
      where T : IMergeCommand
    {
      // All commands are sorted on every call, then filtered to the family; the order among
      // dependent commands holds after filtering.
      var sorted = MergeCommandDepenencySorter.Sort(this.commands);
      // The family must match typeof(T) exactly, and Value creates the command only as the result
      // is enumerated.
      return sorted.Where(s => s.Metadata.CommandFamily == typeof(T)).Select(s => s.Value);
    }
  }
}
