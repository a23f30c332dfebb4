using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// A comparer the sort behaviors hand to a collection view as its CustomSort, told first which
    /// property and direction to sort by.
    /// </summary>
    public interface ICustomComparer : IComparer
    {
        string PropertyName { get; set; }

        ListSortDirection SortDirection { get; set; }
    }
}
