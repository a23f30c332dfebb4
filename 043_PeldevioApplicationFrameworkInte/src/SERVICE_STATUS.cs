using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum SERVICE_STATUS
    {
        /// <summary>
        /// STATUS_ERROR is -1, the only negative value.
        /// </summary>
        STATUS_ERROR = -1,
        STATUS_OFF = 0,
        STATUS_ON = 1,
        STATUS_STARTING = 2,
        STATUS_SHUTTING_DOWN = 3,
        STATUS_UNLOADING = 4,
        STATUS_UNINITIALIZED = 5
    }
}
