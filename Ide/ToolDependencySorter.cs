/*
 * Orders tool types or tool instances so each comes after the types it depends on. Both overloads
 * hand the work to a generic dependency sorter, keyed by type, that gets each type's dependencies
 * from DependentUponHelper.
 */
using System;
using System.Collections.Generic;

internal static class ToolDependencySorter
{
    public static IEnumerable<Type> SortByDependencies(IEnumerable<Type> types)
    {
        return Core.Utilities.Sorting.DependencySorter.Sort<Type>(
            types,
            type => type,
            Core.Api.Tools.DependentUponHelper.GetDependentUponTypes,
            true);
    }

    /// <summary>
    /// Instances are keyed by their runtime type.
    /// </summary>
    public static IEnumerable<Core.Api.Tools.ITool> SortByDependencies(IEnumerable<Core.Api.Tools.ITool> tools)
    {
        return Core.Utilities.Sorting.DependencySorter.Sort<Core.Api.Tools.ITool>(
            tools,
            tool => tool.GetType(),
            Core.Api.Tools.DependentUponHelper.GetDependentUponTypes,
            true);
    }
}
