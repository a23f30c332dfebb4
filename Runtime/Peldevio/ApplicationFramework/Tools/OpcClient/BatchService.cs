/*
 * Makes sure each data source container has at most one batch open at a time. Each registered
 * container gets a ManualResetEvent that starts signaled: BatchStart waits on it and resets it,
 * and BatchCommit sets it again after committing, so a second BatchStart on the same container
 * blocks until the first batch is committed. A container must be registered before BatchStart or
 * BatchCommit is called on it while it is active, or an ArgumentException is thrown. Inactive
 * containers are skipped without touching their event. GetControllersInUse and
 * GetWritableControllersInUse collect the distinct containers behind a set of tags, sorted by
 * name. The explicit interface members forward to the protected virtual ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class BatchService : IBatchService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(BatchService));
        /// <summary>
        /// Maps each registered container to its gate; signaled means no batch is open on that
        /// container.
        /// </summary>
        private readonly Dictionary<IDataSourceContainer, ManualResetEvent> batchManualResetEvents;

        public BatchService()
        {
            this.batchManualResetEvents = new Dictionary<IDataSourceContainer, ManualResetEvent>();
        }

        /// <summary>
        /// Registering the same container twice does nothing, so the existing gate and its current
        /// state are kept.
        /// </summary>
        protected virtual void RegisterController(IDataSourceContainer controller)
        {
            if (this.batchManualResetEvents.ContainsKey(controller))
            {
                return;
            }
            // Created signaled so the first BatchStart on a new container passes without waiting.
            var resetEvent = new ManualResetEvent(true);
            this.batchManualResetEvents.Add(controller, resetEvent);
        }

        protected virtual void RegisterControllers(IEnumerable<IDataSourceContainer> controllers)
        {
            foreach (var controller in controllers)
            {
                this.RegisterController(controller);
            }
        }

        protected virtual void BatchStart(IDataSourceContainer controller)
        {
            if (!controller.IsActive)
            {
                return;
            }

            ManualResetEvent manualResetEvent = null;
            if (!this.batchManualResetEvents.TryGetValue(controller, out manualResetEvent))
            {
                // Active but unregistered containers fail here before any batch is started.
                throw new ArgumentException(string.Format(Properties.Resources.MissingControllerRegistration, controller.Name));
            }
            // The lock makes the wait and the reset one step, so two threads cannot both pass
            // WaitOne before either one resets the gate.
            lock (manualResetEvent)
            {
                manualResetEvent.WaitOne();
                // From here until BatchCommit calls Set, any other BatchStart on this container
                // blocks in WaitOne.
                manualResetEvent.Reset();
            }
            controller.BatchStart();
        }

        protected virtual void BatchCommit(IDataSourceContainer controller, bool isAsync)
        {
            if (!controller.IsActive)
            {
                return;
            }

            ManualResetEvent manualResetEvent = null;
            if (!this.batchManualResetEvents.TryGetValue(controller, out manualResetEvent))
            {
                throw new ArgumentException(string.Format(Properties.Resources.MissingControllerRegistration, controller.Name));
            }
            if (isAsync)
            {
                controller.BatchAsyncCommit();
            }
            else
            {
                controller.BatchCommit();
            }
            // Releases one waiting BatchStart for this container.
            manualResetEvent.Set();
        }

        /// <summary>
        /// Containers are started one at a time in the order given. If one throws, the ones before
        /// it stay started.
        /// </summary>
        protected virtual void BatchStart(IEnumerable<IDataSourceContainer> controllers)
        {
            foreach (var controller in controllers)
            {
                BatchStart(controller);
            }
        }

        protected virtual void BatchCommit(IEnumerable<IDataSourceContainer> controllers)
        {
            foreach (var controller in controllers)
            {
                BatchCommit(controller, false);
            }
        }

        protected virtual void BatchCommit(IDataSourceContainer controller)
        {
            this.BatchCommit(controller, false);
        }

        protected virtual void BatchAsyncCommit(IDataSourceContainer controller)
        {
            this.BatchCommit(controller, true);
        }

        private void BatchAsyncCommit(IEnumerable<IDataSourceContainer> controllers)
        {
            foreach (var controller in controllers)
            {
                this.BatchCommit(controller, true);
            }
        }

        protected virtual IEnumerable<IDataSourceContainer> GetControllersInUse(IEnumerable<IConnectableTag> connectableTags)
        {
            return GetControllerInUse(connectableTags);
        }

        protected virtual IEnumerable<IDataSourceContainer> GetWritableControllersInUse(IEnumerable<IConnectableTag> connectableTags)
        {
            return GetControllerInUse(connectableTags, Core.Api.DataSource.AccessRights.Write);
        }

        /// <summary>
        /// With the default AccessRights.None the access right is passed on to
        /// GetConnectedDataItems unchanged. Null tags are dropped before their data items are read.
        /// </summary>
        private IEnumerable<IDataSourceContainer> GetControllerInUse(IEnumerable<IConnectableTag> connectableTags, Core.Api.DataSource.AccessRights accessRight = Core.Api.DataSource.AccessRights.None)
        {
            // Keyed by container name, so each name appears once and Values come back in name
            // order. Callers that start several containers therefore start them in the same order.
            var controllers = new SortedList<string, IDataSourceContainer>();

            var dataItems = connectableTags.Where(x => x != null).SelectMany(x => x.GetConnectedDataItems(accessRight));

            foreach (var dataItem in dataItems)
            {
                this.RegisterContainer(dataItem, controllers);
            }

            return controllers.Values;
        }

        private void RegisterContainer(IDataItem dataItem, SortedList<string, IDataSourceContainer> container)
        {
            // The first container seen under a given name is kept and later ones with that name
            // are ignored. For example, items on containers A, B, A yield A then B.
            if (container.ContainsKey(dataItem.DataSourceContainer.Name))
            {
                return;
            }

            container.Add(dataItem.DataSourceContainer.Name, dataItem.DataSourceContainer);
        }


        #region Explicit Interface Methods

        void IBatchService.RegisterController(IDataSourceContainer controller)
        {
            this.RegisterController(controller);
        }

        void IBatchService.RegisterControllers(IEnumerable<IDataSourceContainer> controllers)
        {
            this.RegisterControllers(controllers);
        }

        void IBatchService.BatchStart(IDataSourceContainer controller)
        {
            this.BatchStart(controller);
        }

        void IBatchService.BatchCommit(IDataSourceContainer controller)
        {
            this.BatchCommit(controller);
        }

        void IBatchService.BatchStart(IEnumerable<IDataSourceContainer> controllers)
        {
            this.BatchStart(controllers);
        }

        void IBatchService.BatchCommit(IEnumerable<IDataSourceContainer> controllers)
        {
            this.BatchCommit(controllers);
        }

        IEnumerable<IDataSourceContainer> IBatchService.GetControllersInUse(IEnumerable<IConnectableTag> connectableTags)
        {
            return this.GetControllersInUse(connectableTags);
        }

        IEnumerable<IDataSourceContainer> IBatchService.GetWritableControllersInUse(IEnumerable<IConnectableTag> connectableTags)
        {
            return this.GetWritableControllersInUse(connectableTags);
        }

        void IBatchService.BatchAsyncCommit(IDataSourceContainer controller)
        {
            this.BatchAsyncCommit(controller);
        }

        void IBatchService.BatchAsyncCommit(IEnumerable<IDataSourceContainer> controllers)
        {
            this.BatchAsyncCommit(controllers);
        }

        #endregion
    }
}
