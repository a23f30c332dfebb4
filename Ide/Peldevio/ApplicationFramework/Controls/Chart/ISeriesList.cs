/*
 * Gives the chart's series as a sortable binding list, indexed by position or by name.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	public interface ISeriesList : ISortableBindingList
	{
		ISeries this[int index] { get; }

		ISeries this[string name] { get; }
	}
}
