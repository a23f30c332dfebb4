using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Core.Api.DI;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
	/// <summary>
	/// Central managing class for all devices.
	/// </summary>
	public class DeviceManagerServiceCF : IDeviceManagerServiceCF
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceManagerServiceCF"/> class.
		/// </summary>
		/// <param name="asyncDeviceLoading">if set to <c>true</c> [async device loading].</param>
		public DeviceManagerServiceCF(bool asyncDeviceLoading = true)
		{
			this.outputDevices = new List<IOutputDevice>();

		    if (!GlobalsBase.IsInDevelopmentMode && !PeldevioDesignerProperties.IsInDesignMode)
		    {
                GlobalsBase.CopyFileToFileStorageFolder(Path.Combine(PeldevioApplication.StartupPath, "Debug.config"), ApplicationConstantsCF.AppDataPolicy);
                GlobalsBase.CopyFileToFileStorageFolder(Path.Combine(PeldevioApplication.StartupPath, "RemoteDebugger.config"), ApplicationConstantsCF.AppDataPolicy);
            }

            if (asyncDeviceLoading)
                this.EnqueueAsyncDeviceLoading();
            else
                LoadDevices();
        }

        #endregion

        #region Properties
        
        public List<IOutputDevice> OutputDevices
        {
            get { return this.outputDevices; }
        }

	    #endregion

        #region Methods

		/// <summary>
		/// Creates a new output buffer instance with the specified target device name.
		/// </summary>
		/// <param name="deviceName">Name of the target device.</param>
		/// <returns></returns>
		public IOutputBuffer CreateBuffer(string deviceName)
		{
			var outputDevice = GetOutputDeviceFromName(deviceName);
			if (outputDevice != null)
			{
				return new OutputBuffer(outputDevice, outputDevice.BufferSize);
			}
			return null;
		}

		public ICompositeOutputDevices CreateCompositeOutputDevicesObject()
		{
			return new CompositeOutputDevices();
		}

		/// <summary>
		/// retrieves an output device using it's name.
		/// </summary>
		/// <param name="name">Name of the output device</param>
		/// <returns>Device correspoding to the name</returns>
		private IOutputDevice GetOutputDeviceFromName(string name)
		{
			foreach (var outputDevice in this.outputDevices)
			{
				if (outputDevice.Name == name)
				{
					return outputDevice;
				}
			}
			return null;
		}

		/// <summary>
		/// Loads the devices.
		/// </summary>
		protected void LoadDevices()
		{
			string fileName;
			IOutputDevice device;
			var outputDevicesFile = Path.Combine(GlobalsBase.Environment.Application.CommonApplicationData, "OutputDevices.xml");

			if (File.Exists(outputDevicesFile))
			{
				var document = new XmlDocument();
				document.Load(outputDevicesFile);

				var nodes = document.SelectNodes("/OutputDevice/Devices/string");
				foreach (XmlNode node in nodes)
				{
					var innerText = node.InnerText;
					if (innerText == @"Email.Config.xml")
					{
						fileName = Path.Combine(GlobalsBase.Environment.Application.CommonApplicationData, innerText);
						device = (IOutputDevice) XmlTypeSerializer.Instance.Load(fileName, typeof(Email.EmailDevice));
						outputDevices.Add(device);
					}
				}
			}
		}

        /// <summary>
        /// Enqueues the async device loading.
        /// </summary>
        private void EnqueueAsyncDeviceLoading()
        {
            Action action = LoadDevices;
            Task.Run(action);
        }
    
       

		#region Convenience methods

		private string commonFolderPath
		{
			get { return GlobalsBase.Environment.Application.CommonApplicationData; }
		}

		/// <summary>
		/// Saves the device.
		/// </summary>
		/// <param name="outputDevice">The output device.</param>
		protected void SaveDevices(IOutputDevice outputDevice)
		{
			var destination = Path.Combine(this.commonFolderPath, Path.ChangeExtension(outputDevice.Name, ".Config.xml"));
			XmlTypeSerializer.Instance.Save(destination, outputDevice.GetType(), outputDevice);
		}

		/// <summary>
		/// Returns the output device of a specific type.
		/// </summary>
		/// <typeparam name="T">The type the output device is implemented by.</typeparam>
		/// <returns>The output device instance</returns>
		protected T GetOutputDevice<T>() where T : class
		{
			foreach (var outputDevice in this.OutputDevices)
			{
				var t = outputDevice as T;
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}

        #endregion
        
        #endregion

		#region Explicit Implementation
		
		List<IOutputDevice> IDeviceManagerServiceCF.OutputDevices
		{
			get { return OutputDevices; }
		}

		IOutputBuffer IDeviceManagerServiceCF.CreateBuffer(string deviceName)
		{
			return CreateBuffer(deviceName);
		}

		ICompositeOutputDevices IDeviceManagerServiceCF.CreateCompositeOutputDevicesObject()
		{
			return CreateCompositeOutputDevicesObject();
		}

		void IDeviceManagerServiceCF.LoadDevices()
		{
			LoadDevices();
		}

		void IDeviceManagerServiceCF.SaveDevices(IOutputDevice outputDevice)
		{
			SaveDevices(outputDevice);
		}

		T IDeviceManagerServiceCF.GetOutputDevice<T>()
		{
			return GetOutputDevice<T>();
		}
		
		#endregion

		#region Members

	    private readonly List<IOutputDevice> outputDevices;

        #endregion
	}
}
