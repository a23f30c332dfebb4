/*
 * Declares a container exposing its symbols as a generic list.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolBaseContainer
    {
        IList<ISymbolBase> Symbols { get; }
    }
}
