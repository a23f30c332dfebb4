/*
 * Hooks the storage into the tool framework: RegisterServices puts a fresh StorageServiceCF into
 * the owning container under IStorageService, and Init marks the tool initialized and raises
 * Initialized. Run and Stop do nothing.
 */
using System;
using Core.Api.Service;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Represents the storage as a tool to be run in the framework.
	/// </summary>
	public class StorageToolCF : ITool
	{
		private bool _isInitialized;

		public event EventHandler<ToolEventArgs> Initialized;

		#region Properties

		/// <inheritdoc/>
		public string Name
		{
			// The runtime type name, so a subclass reports its own name.
			get { return GetType().Name; }
		}

		/// <inheritdoc />
		public IServiceContainerCF Owner { get; set; }

		#endregion

		/// <inheritdoc/>
		public bool IsInitialized()
		{
			return _isInitialized;
		}

		/// <inheritdoc />
		public void RegisterServices()
		{
			IServiceContainerCF serviceContainer = Owner;
			// With no Owner set, nothing is registered and no error is raised.
			if (serviceContainer != null)
			{
				serviceContainer.AddService(typeof (IStorageService), new StorageServiceCF());
			}
		}

		/// <inheritdoc/>
		public void Init()
		{
			_isInitialized = true;
            
			OnInitialized();
		}

		/// <inheritdoc/>
		public void Run()
		{}
        
		/// <inheritdoc />
        public void Stop()
        { }

		private void OnInitialized()
		{
			var handler = Initialized;
			if (handler != null)
			{
				handler(this, new ToolEventArgs(this));
			}
		}
	}
}
