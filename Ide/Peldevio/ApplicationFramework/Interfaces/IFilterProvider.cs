using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Read-only access to a set of item filters: the active ones.
    /// </summary>
    public interface IFilterProvider<T>
    {
        IEnumerable<IFuncFilter<T>> Filters { get; }
    }
}
