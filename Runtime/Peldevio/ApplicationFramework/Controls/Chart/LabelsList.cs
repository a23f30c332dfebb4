/*
 * Provides a BindingList of strings, either empty or built over a given list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	public class LabelsList : BindingList<string>
	{
		public LabelsList()
		{
		}

		/// <summary>
		/// BindingList wraps the passed list rather than copying it.
		/// </summary>
		public LabelsList(IList<string> list) : base(list)
		{
		}
	}
}
