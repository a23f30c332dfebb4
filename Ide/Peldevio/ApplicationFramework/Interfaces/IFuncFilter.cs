using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A predicate with an on/off switch; a filter provider applies the active ones.
    /// </summary>
    public interface IFuncFilter<T>
    {
        Func<T, bool> Filter { get; }

        bool IsActive { get; set; }
    }
}
