/*
 * Holds curves in a sortable binding list and finds one by display name with a linear scan that
 * returns the first match, or null when none matches.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Collections
{
	public class CurveList : SortableBindingList<ICurve>, ICurveList
	{
		protected virtual ICurve this[string name]
		{
			get
			{
				foreach (ICurve point in Items)
				{
					if (point.DisplayName == name)
						return point;
				}

				return null;
			}
		}

		#region ICurveList implementation

		ICurve ICurveList.this[string name]
		{
			get
			{
				return this[name];
			}
		}

		#endregion
	}
}
