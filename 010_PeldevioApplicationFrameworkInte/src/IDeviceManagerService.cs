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

        void AddDevice(Type deviceType);

        void DeleteDevice(IProjectItem outputDeviceProjectItem);

        List<IProjectItem> OutputDeviceProjectItems { get; }

        T GetOutputDevice<T>() where T : class;
    }
}
