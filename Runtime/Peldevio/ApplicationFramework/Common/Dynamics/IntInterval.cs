/*
 * Closes the generic interval types over int, pairing int intervals with a sortable binding list
 * and a mapper.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class IntInterval : IntervalCF<int>{}

    public class IntIntervalList : Peldevio.ApplicationFramework.Common.Collections.SortableBindingList<IntInterval> {}

    public class IntIntervalMapper : IntervalMapper<int, IntInterval, IntIntervalList> {}
}
