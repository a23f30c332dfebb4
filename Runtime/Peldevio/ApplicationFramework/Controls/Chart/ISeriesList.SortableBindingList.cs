/*
 * Extends the sortable binding list with read-only series lookup by position or by name.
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
