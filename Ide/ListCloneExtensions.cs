/*
 * List helpers that return new List<T> copies. One clones every item; the other two copy the list
 * and replace the first item matching a predicate with an updated clone, so the source list itself
 * is not modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ListCloneExtensions
{
    public static IList<T> CloneAll<T>(this IList<T> listToClone) where T : ICloneable
    {
        return listToClone.Select(item => (T)item.Clone()).ToList();
    }

    public static IList<T> ReplaceFirstMatch<T>(this IList<T> listToClone, Predicate<T> predicate,
        Func<T, T> update) where T : ICloneable
    {
        int index;
        List<T> list = listToClone.ToList();
        index = list.FindIndex(predicate);
        // With no match FindIndex returns -1 and this indexer throws ArgumentOutOfRangeException;
        // the items that are not replaced are shared with the source, not cloned.
        list[index] = update((T)list[index].Clone());
        return list;
    }

    public static IList<T> ReplaceFirstMatchTransfer<T>(this IList<T> listToClone, Predicate<T> predicate,
        Func<T, T> update) where T : Transfer.Utilities.ICloneable<T>
    {
        int index;
        List<T> list = listToClone.ToList();
        index = list.FindIndex(predicate);
        list[index] = update(list[index].Clone());
        return list;
    }
}
