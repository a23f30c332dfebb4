using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Engine.Design;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.License;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Bindings;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	/// <summary>
	/// Represents an IDE time instance of the OPC client tool.
	/// </summary>
	[Export(typeof(ITool))]
	[DependentUpon(typeof(BindingToolIde), typeof(ProjectManager.ProjectManager), typeof(vNext.SystemGenerationToolIde))]
	public sealed partial class OpcClientToolIde : ToolBaseIde, IDataItemCountingService
	{
		int IDataItemCountingService.MaxConnectedItems => MaximumConnectedDataItems;

		int IDataItemCountingService.MaxUnconnectedItems => MaximumUnconnectedDataItems;

		#region Private Fields

		private ILicenseServiceIDE licenseServiceIde;

		private EventHandler<DataItemCountEventArgs> onDataItemCountEvent;
		private int unconnectedDataItems;
		private int connectedDataItems;

		private int maxDataItems = -1;
		private int maximumConnectedDataItems = -1;

		private readonly NotifyPropertyChangedHelperCF propertyChangedHelper;

		private IOpcClientServiceIde opcClientService;

		private ISystemTagServiceIde SystemTagService => GetService<ISystemTagServiceIde>();

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="OpcClientToolIde"/> class.
		/// </summary>
		public OpcClientToolIde()
		{
			// Update safe limit values before loading the project
			UpdateDataItemLimits();

			propertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
		}

		/// <summary>
		/// Registers the tool services.
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterServices();

			// The tool registers itself as the data item counting service; the OPC client service
			// is registered under both interfaces as one shared instance.
			RegisterService(typeof(IDataItemCountingService));

			opcClientService = new OpcClientServiceIde(ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>());
			RegisterService<IOpcClientServiceIde>(opcClientService);
			RegisterService<IOpcClientServiceCF>((IOpcClientServiceCF)opcClientService);

			var tagService = new TagChangedNotificationService();
			RegisterService<ITagChangedNotificationServiceCF>(tagService);

			// The project manager asks the project's tags for their loaded types and the minimum
			// tag file once a project has loaded.
			RegisterService<IEngineeringProjectTagManagerService>(new EngineeringProjectTagManagerService());

			// The poll group service is only created on first request.
			RegisterServiceLazy<IPollGroupServiceIde>(() => new PollGroupServiceIde());

			InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>(a =>
				a.AddExtenderProviderType(typeof(ExposureExtenderProvider)));
		}

		/// <summary>
		/// Registers the features of this tool.
		/// </summary>
		protected override void RegisterFeatureAccess()
		{
			base.RegisterFeatureAccess();

			RegisterFeatureAccess(new PollGroupIntervalFeature(true));
			RegisterFeatureAccess(new ClearNonVolatileValuesFeature(true));
			RegisterFeatureAccess(new ChangeActiveControllersActionFeature(true));
			RegisterFeatureAccess(new PreventDuplicateEventsFeature());
			RegisterFeatureAccess(new LastPollGroupDefaultFeature(true));
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			// Set tool name
			this.Name = GetType().Name;

			// The two system tags are registered with the standard binding plugins registered in
			// between.
			SystemTagService.Register(CommErrorInfoLogic.CommErrorNbrOfActiveTagInfo);

			BindingPlugins.RegisterBindings();

			SystemTagService.Register(CommErrorInfoLogic.CommErrorMessageTagInfo);

			RegisterEvents();
		}

		/// <summary>
		/// Registers the available IDE events.
		/// </summary>
		private void RegisterEvents()
		{
			// Retrieve the currently active project manager
			var projectManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>();
			// Without a project manager no project or target events are hooked, so the limits are
			// only refreshed lazily.
			if (projectManager == null)
				return;

			// Hook events for the project manager
			projectManager.ProjectOpened += ProjectManagerOnProjectOpened;
			projectManager.ProjectCreated += ProjectManagerOnProjectCreated;

			var eventBrokerService = ServiceContainerCF.GetService<IEventBrokerService>();

			// Hook events for the event broker service
			if (eventBrokerService != null)
				eventBrokerService.Subscribe<TargetChangedEvent, TargetChangedEventArgs>(HandleTargetChanged);

			// Hook events for the project manager
			projectManager.ProjectClosed += ProjectManagerOnProjectClosed;
		}

		/// <summary>
		/// Updates the data item limits when a new project is created.
		/// </summary>
		/// <param name="sender">The sender of the project event.</param>
		/// <param name="e">The project event arguments.</param>
		private void ProjectManagerOnProjectCreated(object sender, EventArgs e)
		{
			UpdateDataItemLimits();
		}

		/// <summary>
		/// Handles a terminal / target change. This means we need to update the data item limits.
		/// </summary>
		/// <param name="args">Event arguments.</param>
		private void HandleTargetChanged(TargetChangedEventArgs args)
		{
			UpdateDataItemLimits();
		}

		#endregion

		public void ReportUnconnectedDataItems()
		{
			var opcClientServiceCF = (IOpcClientServiceCF)opcClientService;
			foreach (var controller in opcClientServiceCF.Controllers)
			{
				// Only controllers with no node are checked; a controller with a node is skipped.
				if (!String.IsNullOrEmpty(controller.Node))
					continue;

				var itemList = controller.FindUnconnectedDataItems();
				if (itemList.Count == 0)
					continue;

				var dialog = new InvalidDataItemsDialog
				{
					InvalidDataItems = new BindingList<IDataItem>(itemList)
				};

				// One modal dialog is shown per controller that has unconnected items, so several
				// controllers give several dialogs in turn.
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Proxies are connected before unconnected items are reported, so items whose proxies can
		/// be resolved are not listed as unconnected.
		/// </summary>
		private void ProjectManagerOnProjectOpened(object sender, ProjectOpenedEventArgs e)
		{
			// Connect the proxies in the project datBASE
			DataItemProxyFactory.Instance.ConnectProxies();

			// Inform the user if any invalid data items exist

			ReportUnconnectedDataItems();

			UpdateDataItemLimits();
		}

		private void WarnTerminalChangeNotSupportedObject()
		{
			var opcClientServiceIde = ServiceContainerCF.GetService<IOpcClientServiceIde>();

			// Show error message
			var messageBoxService = ServiceContainerCF.GetService<IMessageBoxService>();

			var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();

			var projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();

			// The matches are copied with ToList because the loop removes controllers from the
			// same collection.
			var closeControllers = opcClientServiceIde.Controllers
				.Where(s => s.DataSourceType == DataSourceType.DataSourceOpcClassicExternal).ToList();

			foreach (var controller in closeControllers)
			{
				if (controller.DataItemBases.Any())
				{
					var textMessage =
						string.Concat(
							string.Format(TextsIde.OpcClassicExportControllerNotSupported, controller.Name,
								projectManager.Project.Terminal.Name), Environment.NewLine, Environment.NewLine,
							TextsIde.TerminalChangeOpcClassicExportTags);
					var caption = string.Format(TextsIde.TerminalChangeNotSupportedObject, controller.Name,
						projectManager.Project.Terminal.Name);
					messageBoxService.Show(textMessage, caption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning,
						PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Ok);

					// Tags are exported before the controller is deleted below, so its data items
					// are saved first.
					opcClientServiceIde.ExportTags(controller, true);
				}

				// A controller may have no project item; it is then only removed from the
				// controller collection.
				var projectItem = projectItemFinder.GetProjectItem(controller);
				if (projectItem != null)
					projectManager.Project.DeleteChildItem(projectItem);
				opcClientServiceIde.Controllers.Remove(controller);
			}
		}

		#region Event Handling

		/// <summary>
		/// The proxy collection is cleared on close so proxies from the closed project are not
		/// connected when the next project opens.
		/// </summary>
		private void ProjectManagerOnProjectClosed(object sender, EventArgs eventArgs)
		{
			// Clear the proxy collection when the project is closed as well
			DataItemProxyFactory.Instance.Clear();

			UpdateDataItemLimits();
		}

		/// <summary>
		/// Resetting both cached limits to -1 makes the next read of MaximumConnectedDataItems or
		/// MaximumUnconnectedDataItems query the license service again, so a project or target
		/// change picks up the new limits.
		/// </summary>
		private void UpdateDataItemLimits()
		{
			maximumConnectedDataItems = -1;
			maxDataItems = -1;
		}

		private ILicenseServiceIDE LicenseServiceIde
		{
			get
			{
				// The service is looked up until it is found and then kept; a null result is
				// retried on the next access.
				if (licenseServiceIde == null)
					licenseServiceIde = ServiceContainerCF.GetServiceSafe<ILicenseServiceIDE>();
				return licenseServiceIde;
			}
		}

		private int MaximumUnconnectedDataItems
		{
			get
			{
				// Cache the value in case it takes too much time to connect to the services
				if (maxDataItems == -1)
				{
					if (LicenseServiceIde != null)
						maxDataItems = LicenseServiceIde.GetUnconnectedDataItemsLimit();
					else
						return -1;
				}

				return maxDataItems;
			}
		}

		private int MaximumConnectedDataItems
		{
			get
			{
				// Cache the value in case it takes too much time to connect to the services
				if (maximumConnectedDataItems == -1)
				{
					if (LicenseServiceIde != null)
						maximumConnectedDataItems = LicenseServiceIde.GetConnectedDataItemsLimit();
					else
						return -1;
				}

				return maximumConnectedDataItems;
			}
		}

		#endregion

		/// <summary>
		/// Gets the complete list of build files needed by this runtime component.
		/// </summary>
		/// <returns>List of files.</returns>
		protected override string[] GetBuildFiles(string sourcePath, string fileName, Core.Api.Platform.TargetPlatform buildTarget)
		{
			return base.GetBuildFiles(sourcePath, fileName, buildTarget);
		}

		event EventHandler<DataItemCountEventArgs> IDataItemCountingService.DataItemCountEvent
		{
			add => onDataItemCountEvent += value;
			remove => onDataItemCountEvent -= value;
		}

		int IDataItemCountingService.UnconnectedDataItems => unconnectedDataItems;
		int IDataItemCountingService.ConnectedDataItems => connectedDataItems;

		void IDataItemCountingService.AddUnconnectedDataItems(int amount)
		{
			AddUnconnectedDataItems(amount);
		}

		void IDataItemCountingService.RemoveUnconnectedDataItems(int amount)
		{
			RemoveUnconnectedDataItems(amount);
		}

		void IDataItemCountingService.AddConnectedDataItems(int amount)
		{
			AddConnectedDataItems(amount);
		}

		void IDataItemCountingService.RemoveConnectedDataItems(int amount)
		{
			RemoveConnectedDataItems(amount);
		}

		/// <summary>
		/// Counts are not range checked; removing more than was added gives a negative count, and
		/// every add or remove raises the count event even for zero.
		/// </summary>
		private void AddUnconnectedDataItems(int count)
		{
			unconnectedDataItems += count;
			OnDataItemCountEvent();
		}

		private void RemoveUnconnectedDataItems(int count)
		{
			unconnectedDataItems -= count;
			OnDataItemCountEvent();
		}

		private void AddConnectedDataItems(int count)
		{
			connectedDataItems += count;
			OnDataItemCountEvent();
		}

		private void RemoveConnectedDataItems(int count)
		{
			connectedDataItems -= count;
			OnDataItemCountEvent();
		}

		private void OnDataItemCountEvent()
		{
			// Copying the delegate first means a handler removed on another thread between the
			// null check and the call cannot cause a null invocation.
			var eventHandler = onDataItemCountEvent;
			// Each count change reads both maxima, which may query the license service on the
			// first change after a reset.
			eventHandler?.Invoke(this,
				new DataItemCountEventArgs(connectedDataItems, MaximumConnectedDataItems, unconnectedDataItems,
					MaximumUnconnectedDataItems));
		}
	}
}
