using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// You may want to display a list of items to the user with some option to apply filters
    /// to this list to make it easier to find something. This class allows to use multiple
    /// filters which all have to return true to be displayed.
    ///
    /// Cast to IFilterProvider to obtain readonly access. Reuse this interface if possible.
    /// </summary>
    public class ItemFilterProvider<T> : IFilterProvider<T>
    {
        private readonly List<IFuncFilter<T>> filterList;

        /// <summary>
        /// The default filters are copied into a private list, so later changes to the source
        /// sequence have no effect here.
        /// </summary>
        public ItemFilterProvider(IEnumerable<IFuncFilter<T>> defaultFilters = null)
        {
            this.filterList = new List<IFuncFilter<T>>();
            if (defaultFilters != null)
            {
                filterList.AddRange(defaultFilters);
            }
        }

        /// <summary>
        /// Every filter is an ANDed condition with all other filters
        /// </summary>
        /// <param name="itemFilter">The filtering function which takes an item and returns true if this item should be taken in to account</param>
        public void AddFilter(IFuncFilter<T> itemFilter)
        {
            // The same filter can be added twice, and duplicates are kept.
            this.filterList.Add(itemFilter);
        }

        public IEnumerable<IFuncFilter<T>> Filters
        {
            // The sequence is evaluated lazily, so it reflects IsActive and the list as they stand
            // when it is enumerated. With no active filters it is empty.
            get { return this.filterList.Where(x => x.IsActive); }
        }
    }
}
