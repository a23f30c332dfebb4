/*
 * A sortable binding list of string intervals, used as the string mapper's interval storage.
 */
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    public class StringIntervalListCF : SortableBindingList<IInterval<string>>
    {
    }
}
