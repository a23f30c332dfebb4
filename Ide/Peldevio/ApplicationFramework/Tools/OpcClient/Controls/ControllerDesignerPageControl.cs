/*
 * Base designer page that follows the OPC client service's controller collection and turns its
 * events into empty virtual hooks for subclasses to override. InitializeView starts listening to
 * list changes, property-changing and item-deleting events. It then replays every controller
 * already in the collection as an ItemAdded change, so subclasses handle existing and new
 * controllers through the same path. A rename is reported by pairing the old name captured when
 * the property is changing with the new name read on the later ItemChanged event. Dispose removes
 * these subscriptions.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Tools.ObjectNotification;
using Core.Api.Service;
using Core.Api.Feature;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Event;
using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;
using TypeResources = Peldevio.ApplicationFramework.Controls.Properties.Resources;


namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
	public class ControllerDesignerPageControl : DesignerPageControl
	{
		private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;

		private readonly ILazy<IProtectableItemServiceIde> protectableItemService;

		#region Member Variables

		/// <summary>
		/// Along with the Name property, this is the only controller property whose ItemChanged
		/// event is passed on to a subclass hook.
		/// </summary>
		protected const string DataSourceTypePropertyName = "DataSourceType";

		private const string NamePropertyName = "Name";

		private IOpcClientServiceIde opcClientService;

		private IProjectManager projectManager;

		private IProjectItemFinder projectItemFinder;

		/// <summary>
		/// Shared between the property-changing handler and the ItemChanged handler. It holds the
		/// last old Name captured and stays null until the first Name change is seen.
		/// </summary>
		private string oldName;
		private IContainer components;

		#endregion

		#region Constructors

		public ControllerDesignerPageControl()
			: this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(), ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>())
		{
		}

		private ControllerDesignerPageControl(ILazy<IFeatureSecurityServiceIde> featureSecurityService, ILazy<IProtectableItemServiceIde> protectableItemService)
		{
			// The protectable item service is asserted only after InitializeComponent has run.
			Assert.IsNotNull(featureSecurityService, TypeResources.ArgumentNotNull);

			this.featureSecurityService = featureSecurityService;
			InitializeComponent();
			Assert.IsNotNull(protectableItemService, TypeResources.ArgumentNotNull);
			this.protectableItemService = protectableItemService;
		}

		#endregion

		#region Private Properties

		protected GlobalControllerRootDesigner Designer
		{
			// Throws InvalidCastException if the root designer is not a
			// GlobalControllerRootDesigner.
			get { return (GlobalControllerRootDesigner)RootDesigner; }
		}

		protected IGlobalController GlobalController
		{
			get { return (IGlobalController)RootComponent; }
		}

		public override void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
		{
			base.InitializeView(rootDesigner, rootComponent);

			// The property-changing and list-changed handlers are attached before the replay, and
			// item deletion only after it.
			OpcClientService.Controllers.ItemsPropertyChanging += OnControllersPropertyChanging;
			OpcClientService.Controllers.ListChanged += OnControllersListChanged;
			AddExistingControllers();
			OpcClientService.Controllers.ItemDeleting += OnControllersItemDeleting;
		}

		private void AddExistingControllers()
		{
			// Count() is evaluated again on every pass. For three controllers, indexes 0, 1 and 2
			// are replayed, giving up to three OnControllerAdded calls and three
			// OnControllersChanged calls.
			for (var i = 0; i < OpcClientService.Controllers.Count(); i++)
			{
				OnControllersListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, i));
			}
		}

		#endregion

		#region Protected Properties

		protected IOpcClientServiceIde OpcClientService
		{
			get
			{
				// The service is resolved on first use and cached. A null result is requested
				// again on the next access.
				if (opcClientService == null)
				{
					opcClientService = Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceIde>();
				}
				return opcClientService;
			}
		}

		protected IProjectManager ProjectManager
		{
			get
			{
				if (projectManager == null)
				{
					projectManager = Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>();
				}

				return projectManager;
			}
		}

		protected IProjectItemFinder ProjectItemFinder
		{
			get
			{
				if (projectItemFinder == null)
				{
					projectItemFinder = Core.Api.Service.ServiceContainerCF.GetService<IProjectItemFinder>();
				}
				return projectItemFinder;
			}
		}

		#endregion

		private void OnControllersListChanged(object sender, ListChangedEventArgs args)
		{
			// Other change types fall through to the general notification only.
			switch (args.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					OnControllersItemAdded(args);
					break;
				case ListChangedType.ItemDeleted:
					OnControllersItemDeleted(args);
					break;
				case ListChangedType.Reset:
					OnControllersReset(args);
					break;
				case ListChangedType.ItemChanged:
					OnControllersItemChanged(args);
					break;
			}

			// Runs for every list change, including additions that were filtered out as hidden.
			OnControllersChanged(args);
		}

		private void OnControllersChanged(ListChangedEventArgs args)
		{
			OnControllersChanged();
		}

		private void OnControllersItemAdded(ListChangedEventArgs args)
		{
			var controller = OpcClientService.Controllers[args.NewIndex];
			// Controllers that the protectable item service reports as not visible are skipped, so
			// subclasses never get OnControllerAdded for them.
			if(!protectableItemService.Value.IsVisible(controller))
			{
				return;
			}

			OnControllerAdded(controller);
		}

		private void OnControllersItemDeleted(ListChangedEventArgs args)
		{
			OnControllerDeleted();
		}

		private void OnControllersReset(ListChangedEventArgs args)
		{
			OnControllerReset();
		}

		private void OnControllersItemChanged(ListChangedEventArgs args)
		{
			var propertyDescriptor = args.PropertyDescriptor;
			// Changes without a property descriptor carry no property name to dispatch on, so they
			// are ignored.
			if (propertyDescriptor == null)
			{
				return;
			}

			var controller = OpcClientService.Controllers[args.NewIndex];
			if (propertyDescriptor.Name == NamePropertyName)
			{
				// oldName was set by OnControllersPropertyChanging, which must fire before this
				// ItemChanged event for the pair to match.
				OnControllerRenamed(controller, oldName, controller.Name);
			}
			else if (propertyDescriptor.Name == DataSourceTypePropertyName)
			{
				OnControllerPropertyChanged(controller, propertyDescriptor);
			}
		}

		private void OnControllersPropertyChanging(object sender, PropertyChangingEventArgs e)
		{
			if (e.PropertyName == NamePropertyName)
			{
				// If the old value is not a string, the as cast stores null here.
				oldName = e.OldValue as string;
			}
		}

		private void OnControllersItemDeleting(object sender, ItemEventArgs<IDataSourceContainer> args)
		{
			OnControllerDeleting(args.Item);
		}

		protected virtual void OnControllersChanged()
		{
		}

		protected virtual void OnControllerAdded(IDataSourceContainer controller)
		{
		}

		protected virtual void OnControllerRenamed(IDataSourceContainer controller, string oldName, string newName)
		{
		}

		protected virtual void OnControllerDeleting(IDataSourceContainer controller)
		{
		}

		protected virtual void OnControllerDeleted()
		{
		}

		protected virtual void OnControllerReset()
		{
		}

		protected virtual void OnControllerPropertyChanged(IDataSourceContainer controller, PropertyDescriptor propertyDescriptor)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();

				// Reading OpcClientService here may resolve the service if it was never used.
				OpcClientService.Controllers.ListChanged -= OnControllersListChanged;
				OpcClientService.Controllers.ItemDeleting -= OnControllersItemDeleting;
				OpcClientService.Controllers.ItemsPropertyChanging -= OnControllersPropertyChanging;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
