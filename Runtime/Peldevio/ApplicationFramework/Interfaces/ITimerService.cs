/*
 * Registers and unregisters callbacks by interval in milliseconds; Unregister takes the same pair
 * of arguments as Register.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITimerService
    {
        void Register(int milliSeconds, Action<int, bool> callback);

        void Unregister(int milliSeconds, Action<int, bool> callback);
    }
}
