using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Collections
{
    /// <summary>
    /// A queue held locked for its user until disposed: no one else can add to it meanwhile.
    /// </summary>
    public interface ILockedQueue<T> : IEnumerable<T>, IDisposable
    {
        int Count { get; }
        bool Contains(T value);
        T Dequeue();
    }
}
