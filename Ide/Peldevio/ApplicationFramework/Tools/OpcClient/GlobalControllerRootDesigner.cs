/*
 * Designer for the global controller component. On load it builds a tag path lookup index and
 * registers it with the global reference service. If there are no poll groups it creates five, and
 * it then locks the poll-group list against further adds and removals. It also adds a default
 * global data item unless the hide-prefixed-component feature is active. From construction on, it
 * listens to the OPC client service's controller list: any change marks the designer dirty, and a
 * server name change on a non-simulator controller, or a controller deletion, removes the index
 * registers bound to that controller. Dispose removes these subscriptions and unregisters the
 * index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Attributes;
using log4net;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    [HelpID("controllers.html")]
    public class GlobalControllerRootDesigner : ControllerRootDesigner
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(GlobalControllerRootDesigner));
        protected const string ServerNamePropertyName = "ServerName";

        /// <summary>
        /// Lazy, so the feature security and global reference services are only resolved when
        /// LoadCompleted, CreatePathLookupIndex or Dispose first reads Value.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;
        private readonly IOpcClientServiceIde _opcClientService;
        private readonly ILazy<IGlobalReferenceService> _globalReferenceService;
        private bool _disposed;
        /// <summary>
        /// Created in CreatePathLookupIndex and registered with the global reference service;
        /// Dispose disposes and unregisters this same instance.
        /// </summary>
        private IPathLookupIndex _pathLookupIndex;

        /// <summary>
        /// Tworzy instancję.
        /// </summary>
        public GlobalControllerRootDesigner()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(), ServiceContainerCF.GetService<IOpcClientServiceIde>(), ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        /// <summary>
        /// Takes the services directly, while the parameterless constructor resolves them from the
        /// service container; the list subscriptions made here stay active until Dispose.
        /// </summary>
        public GlobalControllerRootDesigner(
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            IOpcClientServiceIde opcClientService,
            ILazy<IGlobalReferenceService> globalReferenceService)
            : base(typeof(GlobalControllerDesignerView))
        {
            _featureSecurityServiceIde = featureSecurityServiceIde;
            _opcClientService = opcClientService;
            _globalReferenceService = globalReferenceService;

            AddActionType(typeof(ITagActions));

            _opcClientService.Controllers.ListChanged += OnControllersListChanged;
            _opcClientService.Controllers.ItemDeleting += OnItemDeleting;
        }

        /// <summary>
        /// Pobiera kontroler.
        /// </summary>
        public GlobalController GlobalController
        {
            get { return (GlobalController)Component; }
        }

        protected override IControllerBase Controller
        {
            get { return (IControllerBase)Component; }
        }

        protected override IDataItemBase CreateNewDataItem<T>()
        {
            // T needs a parameterless constructor; if T does not implement IDataItemBase the cast
            // throws InvalidCastException.
            return (IDataItemBase)new T();
        }

        protected override void LoadCompleted()
        {
            CreatePathLookupIndex();
            EnsurePollGroupExistence();

            // With HidePrefixedComponentFeature activated no default global data item is added,
            // but poll groups are ensured either way.
            if (!_featureSecurityServiceIde.Value.IsActivated<HidePrefixedComponentFeature>())
                EnsureGlobalDataItemExistence();
        }

        private void CreatePathLookupIndex()
        {
            _pathLookupIndex = new TagsPathLookupIndexIde(GlobalController, ServiceContainerCF.GetService<IProjectManager>(), ServiceContainerCF.GetService<ITagChangedNotificationServiceCF>());
            _globalReferenceService.Value.RegisterPathLookupIndex(_pathLookupIndex);
        }

        private void EnsureGlobalDataItemExistence()
        {
            if (GlobalController.GlobalDataItems.Count == 0)
                GlobalController.GlobalDataItems.Add(CreateNewDataItem<GlobalDataItem>() as IGlobalDataItem);
        }

        private void EnsurePollGroupExistence()
        {
            // Only an empty list is filled, and AllowNew is opened just for that. Afterwards
            // adding and removing are both switched off whether or not groups were created, so
            // bound editors see the poll-group list as fixed.
            if (GlobalController.PollGroups.Count == 0)
            {
                GlobalController.PollGroups.AllowNew = true;
                CreatePollGroup();
            }
            GlobalController.PollGroups.AllowNew = false;
            GlobalController.PollGroups.AllowRemove = false;
        }

        private void CreatePollGroup()
        {
            IDesignerHost host = GetDesignerHost();
            // All groups are added in one designer transaction so they form a single undo step. If
            // any add throws, the method returns before Commit, and disposing the uncommitted
            // transaction cancels it.
            using (DesignerTransaction trans = host.CreateTransaction("Create empty poll group"))
            {
                try
                {
                    // Starting from an empty list this adds five groups, each with Interval 100
                    // and a name generated for the host container.
                    while (GlobalController.PollGroups.Count < 5)
                    {
                        var pg = new PollGroup { Interval = 100 };
                        pg.Name = NameCreationService.CreateName(host.Container, typeof(PollGroup));
                        GlobalController.PollGroups.Add(pg);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug("Failed adding global data item", ex);
                    return;
                }
                trans.Commit();
            }
        }

        private void OnControllersListChanged(object sender, ListChangedEventArgs e)
        {
            // Every kind of list change marks the document dirty, not only property edits.
            DesignerHost.SetDirty();

            if (ListChangedType.ItemChanged == e.ListChangedType)
            {
                OnControllerPropertyChanged(e);
            }
        }

        private void OnControllerPropertyChanged(ListChangedEventArgs e)
        {
            var prop = e.PropertyDescriptor;
            if (prop == null)
                return;

            // Only a ServerName change matters here, and e.NewIndex gives the changed controller's
            // position in the service's list. For a simulator data source nothing is removed.
            if (prop.Name == ServerNamePropertyName)
            {
                var controller = _opcClientService.Controllers[e.NewIndex];
                if (controller.DataSourceType == DataSourceType.Simulator)
                    return;

                RemoveInvalidDataItems(controller);
            }
        }

        private void OnItemDeleting(object sender, ItemEventArgs<IDataSourceContainer> e)
        {
            // Runs before the controller leaves the list, so index registers pointing at it are
            // still found by reference and removed.
            RemoveInvalidDataItems(e.Item);
        }

        private void RemoveInvalidDataItems(IDataSourceContainer obsolateGDI)
        {
            // Matches Controller by reference. ToList takes a snapshot first, so removing from
            // IndexRegisters does not change the sequence being enumerated.
            GlobalController.IndexRegisters.Where(cont => cont.Controller == obsolateGDI).ToList().ForEach(dd => GlobalController.IndexRegisters.Remove(dd));
        }

        protected override void Dispose(bool disposing)
        {
            // A repeated call returns here and skips both the cleanup and base.Dispose.
            if (_disposed)
                return;

            if (disposing)
            {
                // Unsubscribing stops the OPC client service from calling back into this designer
                // after it is disposed.
                _opcClientService.Controllers.ListChanged -= OnControllersListChanged;
                _opcClientService.Controllers.ItemDeleting -= OnItemDeleting;

                _pathLookupIndex.DisposeDisposable();

                _globalReferenceService.Value.UnregisterPathLookupIndex(_pathLookupIndex);

                _disposed = true;
                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }
    }
}
