/*
 * A disposable timer exposing a Tick event with int and bool arguments, and an EventCount.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITimerEvent : IDisposable
    {
        event Action<int, bool> Tick;

        int EventCount { get; }
    }
}
