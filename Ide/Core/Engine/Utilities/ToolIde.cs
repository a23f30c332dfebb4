using System;

namespace Core.Engine.Utilities
{
    /// <summary>
    /// Tool used by Ide.
    /// </summary>
    public abstract class ToolIde : Core.Api.Tools.IToolIde, Core.Api.Tools.ITool, Core.Engine.ToolManager.ICoreTool
    {
        /// <summary>
        /// True if this is already Initialized; otherwise False.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// What to do when initialized.
        /// </summary>
        private EventHandler<Core.Api.Tools.ToolEventArgs> initialized;

        /// <summary>
        /// The service container.
        /// </summary>
        private Core.Api.Service.IServiceContainerCF owner;

        /// <summary>
        /// Registers the services.
        /// </summary>
        public abstract void RegisterServices();

        /// <summary>
        /// Initailises directly after creating. Meant to be overridden.
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// Gets a service.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <returns>The retrieved service.</returns>
        protected static T GetService<T>() where T : class
        {
            return Core.Api.Service.ServiceContainerCF.GetService<T>();
        }

        /// <summary>
        /// Registers a service.
        /// </summary>
        /// <param name="instance">The instance of type <typeparamref name="T" />.</param>
        /// <typeparam name="T">The added type.</typeparam>
        protected static void RegisterService<T>(T instance) where T : class
        {
            Core.Api.Service.ServiceContainerCF.Instance.AddService(typeof(T), instance);
        }

        /// <summary>
        /// Registers a service lazily.
        /// </summary>
        /// <param name="lazy">The lazy service.</param>
        /// <typeparam name="T">The service type.</typeparam>
        protected void RegisterServiceLazy<T>(Lazy<T> lazy) where T : class
        {
            // The Lazy is wrapped in a delegate, so its Value is only created when the container
            // first asks for the service.
            RegisterServiceLazy<T>(() => lazy.Value);
        }

        /// <summary>
        /// Registers a service lazily.
        /// </summary>
        /// <param name="func">The external function.</param>
        /// <typeparam name="T">The service type.</typeparam>
        protected void RegisterServiceLazy<T>(Func<T> func) where T : class
        {
            // Without an owning container the call does nothing and reports no error, so
            // RegisterServices must run after Owner is set.
            Core.Api.Service.IServiceContainerCF container = Owner;
            if (container == null)
            {
                return;
            }

            // The container invokes the callback to create the service on demand; both callback
            // arguments are ignored.
            container.AddService(typeof(T), new Core.Api.Service.ServiceCreatorCallbackCF((serviceContainer, serviceType) => func()));
        }

        /// <summary>
        /// Registers the feature access.
        /// </summary>
        public virtual void RegisterFeatureAccess()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance has access.
        /// </summary>
        public bool HasAccess => true;

        /// <summary>
        /// Handlers added after Init has already run are not called back.
        /// </summary>
        public event EventHandler<Core.Api.Tools.ToolEventArgs> Initialized
        {
            add { initialized += value; }
            remove { initialized -= value; }
        }

        /// <summary>
        /// Gets the name, which must be unique
        /// </summary>
        public string Name => GetType().Name;

        /// <summary>
        /// Gets or sets the owning service container.
        /// </summary>
        public Core.Api.Service.IServiceContainerCF Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Initializes this instance and raises <see cref="Initialized" />.
        /// </summary>
        void Core.Api.Tools.ITool.Init()
        {
            // The subclass's Init runs before the flag is set and before handlers are raised, so
            // handlers see a fully initialized tool. If Init throws, the tool stays uninitialized.
            Init();
            isInitialized = true;
            if (initialized != null)
            {
                // The delegate was null-checked just before, so at least one handler is present
                // when it is invoked.
                initialized.Invoke(this, new Core.Api.Tools.ToolEventArgs(this));
            }
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
        }

        /// <summary>
        /// Gets whether this instance is initialized.
        /// </summary>
        /// <returns>
        /// true if this instance is initialized
        /// </returns>
        public bool IsInitialized()
        {
            return isInitialized;
        }
    }
}
