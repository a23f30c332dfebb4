using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A list whose items belong to an owner component.
    /// </summary>
    public interface IOwnedList<T> : IList<T>
    {
    }
}
