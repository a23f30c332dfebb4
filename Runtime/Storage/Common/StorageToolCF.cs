/*
 * Registers a storage service with its owning container and reports when it has been initialized.
 * The owner must be assigned before RegisterServices is called, since that is where the service is
 * added. Init sets the flag that IsInitialized reads and then raises Initialized. Run and Stop do
 * nothing.
 */
using System;
using Core.Api.Service;
using Core.Api.Tools;
using Storage;

namespace Storage.Common
{
    /// <summary>
    /// Lightweight StorageToolCF implementation.
    /// </summary>
    public class StorageToolCF : ITool
    {
        private bool _isInitialized;

        #region ITool

        public string Name
        {
            get { return GetType().Name; }
        }

        public IServiceContainerCF Owner { get; set; }

        public event EventHandler<ToolEventArgs> Initialized;

        public bool IsInitialized()
        {
            return _isInitialized;
        }

        public void RegisterServices()
        {
            IServiceContainerCF owner = Owner;

            // With no owner assigned the call returns silently and registers nothing.
            if (owner == null)
            {
                return;
            }

            owner.AddService(typeof(IStorageService), new StorageServiceCF());
        }

        public void Init()
        {
            // The flag is set before the event fires, so handlers that call IsInitialized see
            // true.
            _isInitialized = true;
            NotifyInitialized();
        }

        public void Run()
        { }

        public void Stop()
        { }

        #endregion

        #region private

        private void NotifyInitialized()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            EventHandler<ToolEventArgs> handler = Initialized;

            if (handler != null)
            {
                handler(this, new ToolEventArgs(this));
            }
        }

        #endregion
    }
}
