using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;

    /// <summary>
    /// This interface is used to access the output devices registered in the system
    /// as well as allowing a SetServices call object to be built.
    /// </summary>
    public interface IDeviceManagerServiceCF
    {
        /// <summary>
        /// This property holds a collection of all the output devices registered with
        /// the runtime.
        /// </summary>
        List<IOutputDevice> OutputDevices { get; }

        /// <summary>
        /// This method creates a Composite Message Buffer with an output device
        /// for each device on the OutputDevices.Devices list that was passed to it.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <returns>The message buffer that was created.</returns>
        IOutputBuffer CreateBuffer(string deviceName);

        /// <summary>
        /// This method is used to create an object to pass to a call to SetServices.
        /// This object will allow SetServices to setup pointers to every device on the 
        /// OutputDevices.Devices list, and then can get one of them pased on the name as
        /// passed to FindOutputDeviceByName.
        /// </summary>
        /// <returns>The new CompositeOutputDevices object to be passed to SetServices
        /// and then accessed from FindOutputDeviceByName.</returns>
        ICompositeOutputDevices CreateCompositeOutputDevicesObject();

        /// <summary>
        /// This method will load the devices from disk storage so they are available
        /// for the show message box.
        /// </summary>
        void LoadDevices();

        /// <summary>
        /// Stores the output device.
        /// </summary>
        /// <param name="outputDevice">The output device.</param>
        void SaveDevices(IOutputDevice outputDevice);
        
        /// <summary>
        /// Assumes only a single instance derived from T exists and gets that instance.
        /// </summary>
        /// <typeparam name="T">Type T</typeparam>
        /// <returns>Device associated with the specified type.</returns>
        T GetOutputDevice<T>() where T : class;
    }
}
