/*
 * A sortable binding list of ISeries that adds lookup by display name and forwards the
 * IBindingList sort call to this list's own ApplySort.
 */
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	using System.ComponentModel;

	public class SeriesList : SortableBindingList<ISeries>, ISeriesList
    {
		public ISeries this[string name]
		{
			get
			{
				// Scans in list order and returns the first series whose DisplayName equals name.
				// A later duplicate is never returned, and no match gives null.
				foreach(var series in this.Items)
				{
					if(series.DisplayName == name)
						return series;
				}
				return null;
			}
		}

        ISeries ISeriesList.this[string name]
        {
            get { return this[name]; }
        }

        /// <summary>
        /// Sorts the items.
        /// </summary>
        /// <param name="property">The property to sort to.</param>
        /// <param name="direction">The direction to sort.</param>
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            this.ApplySort(property, direction);
        }
    }
}
