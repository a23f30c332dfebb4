/*
 * Sorts the collection in place by a key, reordering it with Move calls so that bound views
 * receive individual move notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Collections;

public class SortableObservableCollection<T> : ObservableCollection<T>
{
    public void Sort<TKey>(Func<T, TKey> keySelector)
    {
        this.ApplyOrdering(this.Items.OrderBy(keySelector));
    }

    public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
    {
        this.ApplyOrdering(this.Items.OrderBy(keySelector, comparer));
    }

    private void ApplyOrdering(IEnumerable<T> ordered)
    {
        var list = ordered.ToList();
        foreach (var current in list)
        {
            // Example: [c, a, b] sorted gives [a, b, c]. a moves from 1 to 0, giving [a, c, b]. b
            // moves from 2 to 1, giving [a, b, c]. c then stays at 2.
            Move(IndexOf(current), list.IndexOf(current));
        }
    }
}
