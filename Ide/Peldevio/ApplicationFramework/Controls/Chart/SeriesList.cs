/*
 * A sortable, bindable collection of ISeries that also implements ISeriesList and adds lookup of a
 * series by its display name.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.CommonCF.Collections;
using Peldevio.ApplicationFramework.Common.Utilities;
using System.ComponentModel;
using Core.Api.Platforms;
using Core.Api.Attributes;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    public class SeriesList : SortableBindingList<ISeries>, ISeriesList
	{
		public SeriesList()
			: base()
		{
		}

	    /// <summary>
	    /// Gets the <see cref="ISeries"/> with the specified name.
	    /// </summary>
	    public ISeries this[string name]
	    {
	        get
	        {
	            // A linear scan that returns the first series whose DisplayName equals name, or
	            // null when none matches; with duplicate names, later series cannot be reached
	            // this way.
	            foreach (var item in ((IList<ISeries>) Items))
	            {
	                if (item.DisplayName == name)
	                    return item;
	            }

	            return null;
	        }
	    }

	    /// <summary>
	    /// Forwards explicit IBindingList sorting to the SortableBindingList base.
	    /// </summary>
	    void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
	    {
	        base.ApplySort(property, direction);
	    }

	    ISeries ISeriesList.this[string name]
	    {
	        get
	        {
	            return this[name];
	        }
	    }
	}
}
