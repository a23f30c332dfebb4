/*
 * Sortable binding list of symbol intervals that supplies its own column set through ITypedList.
 * Data-bound views therefore get four descriptors with the names listed below instead of the
 * item's reflected properties. The descriptors come from SymbolIntervalPropertyDescriptor, which
 * picks the interval field by descriptor name.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	public class SymbolIntervalList : SortableBindingList<SymbolInterval>, ITypedList
	{
		#region ITypedList Members

		protected virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			// Each call builds new descriptors. listAccessors is ignored, so every accessor path
			// gets the same four columns.
			var properties = new List<PropertyDescriptor>
                {
                    new SymbolIntervalPropertyDescriptor("SymbolName_Start"),
                    new SymbolIntervalPropertyDescriptor("Symbol_End"),
                    new SymbolIntervalPropertyDescriptor("Symbol_Value_SymbolName"),
                    new SymbolIntervalPropertyDescriptor("Symbol_Value_Transparent")
                };

			return new PropertyDescriptorCollection(properties.ToArray());
		}

		protected virtual string GetListName(PropertyDescriptor[] listAccessors)
		{
			// Fixed list name reported to binding clients whatever accessors are passed.
			return "SymbolInterval";
		}

		/// <summary>
		/// The explicit interface members forward to the protected virtual ones, so subclasses can
		/// override the columns and list name.
		/// </summary>
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			return GetItemProperties(listAccessors);
		}

		string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
		{
			return GetListName(listAccessors);
		}

		#endregion
	}
}
