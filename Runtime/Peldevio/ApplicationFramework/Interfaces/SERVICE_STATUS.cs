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
        STATUS_UNINITIALIZED = 5,

        // The same states under the names the SNTP client uses.
        SERVICE_STOPPED = STATUS_OFF,
        SERVICE_RUNNING = STATUS_ON,
        SERVICE_STARTING = STATUS_STARTING,
        SERVICE_STOPPING = STATUS_SHUTTING_DOWN,
        SERVICE_DELETED = STATUS_UNLOADING,
        SERVICE_UNINSTALLED = STATUS_UNINITIALIZED,

        // The same states under the names GlobalsBase uses for the FTP server.
        SERVICE_STATE_OFF = STATUS_OFF,
        SERVICE_STATE_ON = STATUS_ON,
        SERVICE_STATE_STARTING_UP = STATUS_STARTING,
        SERVICE_STATE_SHUTTING_DOWN = STATUS_SHUTTING_DOWN,
        SERVICE_STATE_UNLOADING = STATUS_UNLOADING,
        SERVICE_STATE_UNINITIALIZED = STATUS_UNINITIALIZED
    }
}
