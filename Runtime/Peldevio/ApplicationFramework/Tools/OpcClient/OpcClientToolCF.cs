/*
 * Wraps the OPC client as a tool. RegisterServices creates and registers its services, binding
 * provider and status service in a fixed order around base.RegisterServices. Run loads the
 * connected and unconnected data item limits from the license service before base.Run. The
 * IDataItemCountingService members expose those limits together with running item counts. The
 * counts are plain fields that change only when callers invoke the add and remove methods, which
 * forward to private handlers that add or subtract the given number.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.License;
using Peldevio.ApplicationFramework.Tools.OpcClient.Bindings;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	/// <summary>
	/// The ToolBase wrapping the OPCClient.
	/// 
	/// This tool is responsible for ordering the startup and shutdown of the bundled services.  This tool is also responsible
	/// for publishing the data binding source provider to the ComponentPropertyBinder.
	/// </summary>
	public class OpcClientToolCF : ToolBase, IDataItemCountingService, Core.Api.Lifecycle.IStoppable
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof (OpcClientToolCF));

		/// <summary>
		/// Null until RegisterServices creates it; it is then registered under
		/// IOPCClientStatusService only after base.RegisterServices has run.
		/// </summary>
		private OPCClientStatusService _opcClientStatusService;

		private ILicenseService _licenseService;
		/// <summary>
		/// Running totals where each remove subtracts the given number directly; for example,
		/// adding 5 and then removing 2 leaves 3.
		/// </summary>
		private int _unconnectedDataItems;
		private int _connectedDataItems;
		/// <summary>
		/// Limits remain 0 until InitializeDataItemCounts finds a license service.
		/// </summary>
		private int _maxConnectedItems;
		private int _maxUnconnectedItems;

		/// <summary>
		/// Resolved through GetServiceSafe and cached once non-null; while none is available, each
		/// access asks the container again.
		/// </summary>
		private ILicenseService LicenseService
		{
			get
			{
				if(this._licenseService == null)
				{
					this._licenseService = ServiceContainerCF.GetServiceSafe<ILicenseService>();
				}
				return this._licenseService;
			}
		}

		public OpcClientToolCF()
		{
			this.Name = this.GetType().Name;
			this._opcClientStatusService = null;
		}

		/// <summary>
		/// Run the required services that this tool manages.
		/// </summary>
		protected override void Run()
		{
			// Limits are loaded first, so they hold license values before base.Run executes.
			this.InitializeDataItemCounts();
			base.Run();
		}

		private void InitializeDataItemCounts()
		{
			// Without a license service, both limits keep their current values, which are 0 on the
			// first run.
			if(this.LicenseService != null)
			{
				this._maxConnectedItems = this.LicenseService.GetConnectedDataItemsLimit();
				this._maxUnconnectedItems = this.LicenseService.GetUnconnectedDataItemsLimit();
			}
		}

		protected override void RegisterServices()
		{
			this.RegisterService<IBatchActivationService>(new BatchActivationService());

			this.RegisterService<IOpcClientServiceCF>(new OpcClientServiceCF());

			this.RegisterService<Interfaces.OpcClient.ITagTraverser>(new Utilities.RuntimeTagTraverser());

		    this._opcClientStatusService = new OPCClientStatusService();

			// The tool itself implements IDataItemCountingService, and no instance is passed here.
			this.RegisterService<IDataItemCountingService>();

            ComponentPropertyBinderCF.RegisterBindingSourceDescriptionProvider(new DataItemBindingSourceDescriptionProvider(DataItemProxyFactory.Instance));

			// if any of our services require security they should be regiestered in base.RegisterServices().
			// Any services registered after base.RegisterServices() will not be part of the secure services.  This is
			// good because these services should not need security.
			base.RegisterServices();
			// IOPCClientStatusService and IBatchService are the registrations placed after
			// base.RegisterServices.
			this.RegisterService<IOPCClientStatusService>(this._opcClientStatusService);

			this.RegisterService<IBatchService>(new BatchService() );
		}

		private void OnUnconnectedItems(int numUnconnectedItems)
		{
			this._unconnectedDataItems += numUnconnectedItems;
		}

		private  void OnUnconnectedItemsRemoved(int numRemoved)
		{
			this._unconnectedDataItems -= numRemoved;
		}

		private  void OnConnectedItems(int numConnectedItems)
		{
			this._connectedDataItems += numConnectedItems;
		}

		private  void OnConnectedItemsRemoved(int numRemoved)
		{
			this._connectedDataItems -= numRemoved;
		}

		#region IStoppable Members

		/// <summary>
		/// Explicit IStoppable implementation that only forwards to the base Stop.
		/// </summary>
		void Core.Api.Lifecycle.IStoppable.Stop()
		{
			base.Stop();
		}

		#endregion

		#region IDataItemCountingService Members

		event EventHandler<DataItemCountEventArgs> IDataItemCountingService.DataItemCountEvent
		{
			add { }
			remove { }
		}

		int IDataItemCountingService.UnconnectedDataItems
		{
			get { return _unconnectedDataItems; }
		}

		int IDataItemCountingService.ConnectedDataItems
		{
			get { return _connectedDataItems; }
		}

		int IDataItemCountingService.MaxConnectedItems
		{
			get { return this._maxConnectedItems; }
		}

		int IDataItemCountingService.MaxUnconnectedItems
		{
			get { return this._maxUnconnectedItems; }
		}

		void IDataItemCountingService.AddUnconnectedDataItems(int num)
		{
			this.OnUnconnectedItems(num);
		}

		void IDataItemCountingService.RemoveUnconnectedDataItems(int num)
		{
			this.OnUnconnectedItemsRemoved(num);
		}

		void IDataItemCountingService.AddConnectedDataItems(int num)
		{
			this.OnConnectedItems(num);
		}

		void IDataItemCountingService.RemoveConnectedDataItems(int num)
		{
			this.OnConnectedItemsRemoved(num);
		}
		#endregion
	}
}
