using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Manages output device items; GetOutputDevice returns the device of type T.
    /// </summary>
    public interface IDeviceManagerService
    {
        IProjectItem DeviceManagerProjectItem { get; }

        /// <summary>
        /// Adds the devices marked to load on startup that the project lacks; tells whether any was added.
        /// </summary>
        bool CreateDefaultDevices();

        void AddDevice(Type deviceType);

        void DeleteDevice(IProjectItem outputDeviceProjectItem);

        IList<IProjectItem> OutputDeviceProjectItems { get; }

        T GetOutputDevice<T>() where T : class;
    }
}
