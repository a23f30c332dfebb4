using System;
using System.Globalization;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection
{
    /// <summary>
    /// A tool for the storage device detection, log message everytime the storage device with supported device type inserted or removed.
    /// </summary>
    public class StorageDeviceDetectionToolCF : ITool, IStoppable
    {
        /// <summary>
        /// An instance of the audit trail logic.
        /// </summary>
        private StorageDeviceDetectionAuditTrailCF _storageDeviceDetectionAuditTrailCF;

        /// <summary>
        /// A flag indicating whether this tool was initialized successfully
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Used to retrieve application-level services.
        /// </summary>
        private IServiceContainerCF _owner;

        /// <summary>
        /// The event triggered to signal that the tool has been initialized
        /// </summary>
        private EventHandler<ToolEventArgs> _initializedEvent;

        /// <summary>
        /// Returns the name of this tool.
        /// </summary>
        public string Name
        {
            get
            {
                return "StorageDeviceDetectionTool";
            }
        }

        /// <summary>
        /// Returns the container which this service is registered
        /// </summary>
        public IServiceContainerCF Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// Event to signal that the tool has been initialized
        /// </summary>
        public event EventHandler<ToolEventArgs> Initialized
        {
#pragma warning disable EA0002 // Use 'System.EventHandler<TEventArgs>' instead of 'System.EventHandler'
            add
            {
                // Lock-free subscribe: builds the combined delegate and retries the
                // compare-exchange until no other thread has changed the field in between.
                EventHandler<ToolEventArgs> original;
                EventHandler<ToolEventArgs> combined;
                do
                {
                    original = _initializedEvent;
                    combined = (EventHandler<ToolEventArgs>)System.Delegate.Combine(original, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _initializedEvent, combined, original) != original);
            }
            remove
            {
                // Same retry loop as add, so concurrent unsubscribes cannot lose each other's
                // changes.
                EventHandler<ToolEventArgs> original;
                EventHandler<ToolEventArgs> combined;
                do
                {
                    original = _initializedEvent;
                    combined = (EventHandler<ToolEventArgs>)System.Delegate.Remove(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _initializedEvent, combined, original) != original);
            }
#pragma warning restore EA0002 // Use 'System.EventHandler<TEventArgs>' instead of 'System.EventHandler'
        }

        #region - Public Methods -

        /// <summary>
        /// Stops the tool
        /// </summary>
        void IStoppable.Stop()
        {
            // The null check covers Stop being called when Init never ran.
            _storageDeviceDetectionAuditTrailCF?.Dispose();
        }

        /// <summary>
        /// Indicates if the tool was initialized
        /// </summary>
        /// <returns>true, if the tool was initialized</returns>
        bool ITool.IsInitialized()
        {
            return _initialized;
        }

        /// <summary>
        /// Tool registers its services with the owner service container.
        /// </summary>
        void ITool.RegisterServices()
        {
            //Can be intentionally left as an empty method
        }

        /// <summary>
        /// This method will be called during in the init phase after before all tools are registered 
        /// and all services will be available.
        /// </summary>
        void ITool.Init()
        {
            // Init may be called more than once; later calls return early and do not create a
            // second listener or raise Initialized again.
            if (_initialized)
            {
                return;
            }

            _storageDeviceDetectionAuditTrailCF = new StorageDeviceDetectionAuditTrailCF();

            // The flag is set before the event is raised, so handlers that call IsInitialized
            // already see true.
            _initialized = true;
            // The handler list is read once, so a concurrent unsubscribe cannot leave a null to
            // invoke.
            _initializedEvent?.Invoke(this, new ToolEventArgs(this));
        }

        /// <summary>
        /// Starts the tool
        /// </summary>
        void ITool.Run()
        {
            // Run needs the instance created in Init; without that it would fail with a null
            // reference.
            if (!_initialized)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Tool, {0}, is not initialized! Have you forgot to call Init()?", Name));
            }

            // This only subscribes to configuration loading, and the queue listener starts from
            // that handler.
            _storageDeviceDetectionAuditTrailCF.InitializeListeners();
        }

        /// <summary>
        /// Indicates that the tool is being stopped. We might want to close some open operations.
        /// </summary>
        void ITool.Stop()
        {
            //Can be intentionally left as an empty method
        }

        #endregion
    }
}
