namespace Storage.Tools
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;
    using Core.Api.Platform;
    using Core.Api.ProjectOutput;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Localization;
    using Core.Utilities.Assertion;
    using IServiceProvider = System.IServiceProvider;

    /// <summary>
    /// Base for Tools.
    /// </summary>
    public abstract class ToolBase : ITool, IAdditionalStorage
    {
        private static readonly string[] EmptyArray = new string[0];

        /// <summary>
        /// Optional name for a service, defaults to the name of the class implementing the service.
        /// </summary>
        private string name;

        /// <summary>
        /// Specifies if the tool has been initialized.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Event. Raised when the service has been initialized.
        /// </summary>
        private event EventHandler<ToolEventArgs> initialized;

        /// <summary>
        /// Gets the name of this service.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        protected string Name
        {
            get
            {
                return this.name
                       ?? this.GetType().Name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the owner of this service.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        [XmlIgnore]
        protected IServiceContainerCF Owner { get; set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return !string.IsNullOrEmpty(this.Name)
                       ? this.Name
                       : this.GetType().Name;
        }

        /// <summary>
        /// Determines whether a service is resolved.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <returns>True if no lazy creator is pending for the service and the service is present.</returns>
        protected static bool IsServiceResolved<T>()
            where T : class
        {
            return ServiceContainerCF.GetServiceCreatorCallback<T>() == null
                   && ServiceContainerCF.Instance.IsServicePresent<T>();
        }

        /// <summary>
        /// Interceptes the service when it's first time created.
        /// </summary>
        /// <typeparam name="T">The type of the service</typeparam>
        /// <param name="interceptPostCreatedAction">The intercept post created action.</param>
        protected static void InterceptLazyServiceCreated<T>(Action<T> interceptPostCreatedAction)
            where T : class
        {
            ServiceContainerCF.InterceptLazyServiceCreated(interceptPostCreatedAction);
        }

        /// <summary>
        /// Registers the service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        protected void RegisterService<T>()
        {
            this.RegisterService(typeof(T));
        }

        /// <summary>
        /// Registers the lazy service. Service will not be actually created until somone ask it.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <param name="serviceProvider">The service provider.</param>
        protected void RegisterServiceLazy<T>(Func<T> serviceProvider)
        {
            var owner = this.Owner;
            if (owner == null)
            {
                return;
            }

            owner.AddService(typeof(T), new ServiceCreatorCallbackCF((o, t) => serviceProvider()));
        }

        /// <summary>
        /// Registers a service.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <param name="serviceInstance">The service instance.</param>
        protected void RegisterService<T>(T serviceInstance)
        {
            this.RegisterService(typeof(T), serviceInstance);
        }

        /// <summary>
        /// Registers a service.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <param name="serviceInstance">The service instance.</param>
        /// <param name="isRemovable">Whether this service can be removed at a later stage, defaults to <b>true</b>.</param>
        protected void RegisterService<TService>(TService serviceInstance, bool isRemovable = true)
        {
            this.RegisterService(typeof(TService), serviceInstance, isRemovable);
        }

        /// <summary>
        /// Replaces a service with the new one provided in <paramref name="serviceProvider"/>.
        /// </summary>
        /// <typeparam name="T">The type of the service</typeparam>
        /// <param name="serviceProvider">The service provider.</param>
        protected void ReplaceServiceLazy<T>(Func<T> serviceProvider)
            where T : class
        {
            Func<T> nonNullServiceProvider = serviceProvider;
            Assert.IsNotNull(nonNullServiceProvider, "Service provider cannot be null");

            var nonNullOwner = this.Owner;
            if (nonNullOwner == null)
            {
                return;
            }

            nonNullOwner.RemoveService(typeof(T));
            this.RegisterServiceLazy(serviceProvider);
        }

        /// <summary>
        /// Gets the specified service object of type <paramref name="serviceType"/>.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>
        /// A service object of type <paramref name="serviceType"/>.
        /// </returns>
        protected object GetService(Type serviceType)
        {
            return this.Owner == null
                       ? null
                       : this.Owner.GetService(serviceType);
        }

        /// <summary>
        /// Gets the service of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The type of the service.</typeparam>
        /// <returns>Service instance if found.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "This is a storage api internal error that users should not be able to handle.")]
        protected T GetService<T>()
            where T : class
        {
            var service = this.GetServiceInternal<T>();
            if (service == null)
            {
                throw new ApplicationException(Texts.Text.InvariantFormat(typeof(T)));
            }

            return service;
        }

        /// <summary>
        /// Replaces already registered service with a new one. This method can be used from the <see cref="ToolBase.RegisterServices"/> method in order to override
        /// already registered service, or it can be used from the <see cref="ToolBase.Init"/> method to replace already registered service.
        /// </summary>
        /// <typeparam name="T">The type of the service to replace.</typeparam>
        /// <param name="serviceInstance">The service instance to replace the previous one.</param>
        protected virtual void ReplaceService<T>(T serviceInstance)
            where T : class
        {
            T nonNullServiceInstance = serviceInstance;
            Assert.IsNotNull(nonNullServiceInstance, "Service instance cannot be null");

            var nonNullOwner = this.Owner;
            if (nonNullOwner == null)
            {
                return;
            }

            nonNullOwner.ReplaceService(typeof(T), serviceInstance);
        }

        /// <summary>
        /// Gets the service container where this instance is added to or <b>null</b> if this instance is not added to a service container.
        /// </summary>
        /// <returns>
        /// The service container.
        /// </returns>
        protected virtual IServiceProvider GetServiceProvider()
        {
            return this.Owner;
        }

        /// <summary>
        /// Registers services required by this instance to the container.
        /// </summary>
        protected virtual void RegisterServices()
        {
        }

        /// <summary>
        /// Perform custom initialization for the target tool here.
        /// </summary>
        protected virtual void Init()
        {
            if (this.isInitialized)
            {
                return;
            }

            this.isInitialized = true;

            var eventHandler = this.initialized;
            if (eventHandler == null)
            {
                return;
            }

            eventHandler(this, new ToolEventArgs(this));
        }

        /// <summary>
        /// Runs the target tool here.
        /// </summary>
        /// <exception cref="System.Exception">Thrown when the tool hasn't been initialized before running</exception>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "This is a storage api internal error that users should not be able to handle.")]
        protected virtual void Run()
        {
            if (!this.IsInitialized())
            {
                throw new Exception("Tool '{0}' must be initialized before running".InvariantFormat(this.Name));
            }
        }

        /// <summary>
        /// Stops the target tool here.
        /// </summary>
        protected virtual void Stop()
        {
        }

        /// <summary>
        /// Loads the storage content from specified <paramref name="sourcePath"/>.
        /// </summary>
        /// <param name="sourcePath">The path from where the storage is loaded.</param>
        /// <param name="fileName">The file name.</param>
        protected virtual void Load(string sourcePath, string fileName)
        {
        }

        /// <summary>
        /// Saves the storage content to specified <paramref name="destinationPath"/>.
        /// </summary>
        /// <param name="destinationPath">The path where the storage is saved.</param>
        /// <param name="fileName">The file name.</param>
        protected virtual void Save(string destinationPath, string fileName)
        {
        }

        /// <summary>
        /// Deletes the storage content from specified <paramref name="path"/>.
        /// </summary>
        /// <param name="path">The path where the storage is deleted.</param>
        /// <param name="fileName">The file name.</param>
        protected virtual void Delete(string path, string fileName)
        {
        }

        /// <summary>
        /// Gets the referenced assemblies from the storage content.
        /// </summary>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>An array containing the referenced assemblies.</returns>
        protected virtual string[] GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        /// <summary>
        /// Gets the build files from the storage content.
        /// </summary>
        /// <param name="sourcePath">The build directory.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>
        /// An array containing the build files.
        /// </returns>
        protected virtual string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        /// <summary>
        /// Gets the build directories from the storage content.
        /// </summary>
        /// <param name="sourcePath">The build directory.</param>
        /// <param name="fileName">The file name.</param>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>
        /// An array containing the build directories.
        /// </returns>
        protected virtual string[] GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        /// <summary>
        /// Gets the extra files to ignore from build.
        /// </summary>
        /// <param name="sourcePath">The build directory.</param>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>
        /// An array containing extra files to ignore from build.
        /// </returns>
        protected virtual string[] GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        /// <summary>
        /// Gets the simulation files.
        /// </summary>
        /// <param name="buildTarget">The target platform.</param>
        /// <returns> An array containing files that affects the simulation backend. </returns>
        protected virtual string[] GetSimulationFiles(TargetPlatform buildTarget)
        {
            return EmptyArray;
        }

        /// <summary>
        /// Determines whether this tool has been initialized.
        /// </summary>
        /// <returns>True if the tool has been initialized.</returns>
        protected virtual bool IsInitialized()
        {
            return this.isInitialized;
        }

        private void RegisterService(Type serviceType)
        {
            this.RegisterService(serviceType, this);
        }

        private void RegisterService(Type serviceType, object serviceInstance, bool isRemovable = true)
        {
            var owner = this.Owner;
            if (owner == null)
            {
                return;
            }

            owner.AddService(serviceType, serviceInstance, false, isRemovable);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private T GetServiceInternal<T>()
            where T : class
        {
            var nullService = (T)null;

            try
            {
                var serviceProvider = this.Owner;
                if (serviceProvider != null)
                {
                    nullService = (T)serviceProvider.GetService(typeof(T));
                }
            }
            catch (Exception)
            {
            }

            return nullService;
        }

        #region ITool and IAdditionalStorage implementation

        string ITool.Name
        {
            get
            {
                return this.Name;
            }
        }

        IServiceContainerCF ITool.Owner
        {
            get
            {
                return this.Owner;
            }

            set
            {
                this.Owner = value;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Event Hookup (Required by multiple interfaces)")]
        event EventHandler<ToolEventArgs> ITool.Initialized
        {
            add { this.initialized += value; }
            remove { this.initialized -= value; }
        }

        void ITool.RegisterServices()
        {
            this.RegisterServices();
        }

        void ITool.Init()
        {
            this.Init();
        }

        void ITool.Run()
        {
            this.Run();
        }

        void ITool.Stop()
        {
            this.Stop();
        }

        bool ITool.IsInitialized()
        {
            return this.IsInitialized();
        }

        void IAdditionalStorage.Load(string sourcePath, string fileName)
        {
            this.Load(sourcePath, fileName);
        }

        void IAdditionalStorage.Save(string destinationPath, string fileName)
        {
            this.Save(destinationPath, fileName);
        }

        void IAdditionalStorage.Delete(string path, string fileName)
        {
            this.Delete(path, fileName);
        }

        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return this.GetReferencedAssemblies(buildTarget);
        }

        string[] IAdditionalStorage.GetBuildFiles(string buildDirectory, string fileName, TargetPlatform buildTarget)
        {
            return this.GetBuildFiles(buildDirectory, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return this.GetBuildDirectories(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
        {
            return this.GetFilesToIgnore(sourcePath, buildTarget);
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform buildTarget)
        {
            return this.GetSimulationFiles(buildTarget);
        }
        #endregion
    }
}
