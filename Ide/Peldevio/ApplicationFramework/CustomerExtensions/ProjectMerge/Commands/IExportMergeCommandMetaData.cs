/*
 * Metadata for an exported merge command, naming its command type, its command family and the
 * types it depends on, plus a provider that returns the commands of a given family type.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands
{
    public interface IExportMergeCommandMetaData
    {
        IEnumerable<Type> DependentUpon { get; }

        Type CommandType { get; }

        Type CommandFamily { get; }
    }

    public interface IMergeCommandsProvider
    {
        IEnumerable<IMergeCommand> GetFamilyCommands<T>() where T : IMergeCommand;
    }
}
