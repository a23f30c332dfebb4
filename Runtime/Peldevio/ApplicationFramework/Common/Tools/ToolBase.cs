/*
 * Base class for tools that an IServiceContainerCF hosts, giving them a name, a one-time
 * initialization step and helpers that register, replace and look up services in the owner
 * container. Every helper that needs the container reads Owner and does nothing, or returns null,
 * when it is unset, so Owner must be assigned through ITool.Owner before services are registered.
 * The ITool and IAdditionalStorage members are explicit and forward to protected virtual methods,
 * which are what subclasses override. Run throws unless Init has already run, and the storage and
 * build methods return an empty array unless they are overridden.
 */
using System;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Tools;
using JetBrains.Annotations;

namespace Peldevio.ApplicationFramework.Common.Tools
{
    //************************************************************************
    /// <summary>
    /// Abstract base class for all components that want to be registered as peldevioSuite tools
    /// </summary>
    public abstract class ToolBase : ITool, IAdditionalStorage
    {
        /// <summary>
        /// One shared zero-length array is returned by every build and storage query that is not
        /// overridden.
        /// </summary>
        readonly static string[] EMPTY_STRING_ARRAY = new string[] {};

        //*****************************************************

        string name;
        /// <summary>
        /// Set once by Init and never reset, so Initialized is raised at most once per instance.
        /// </summary>
        bool isInitialized;

        private event EventHandler<ToolEventArgs> Initialized;

        public override string ToString()
        {
            // Name falls back to the type name only when name is null; if it was set to "", Name
            // returns "" and this check still shows the type name.
            return string.IsNullOrEmpty(Name) ? GetType().Name : Name;
        }

        protected string Name
        {
            get { return name ?? GetType().Name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the owner of this tool
        /// </summary>
        [XmlIgnore]
        protected IServiceContainerCF Owner { get; set; }

        //*****************************************************

        protected void RegisterService<T>()
        {
            // Registers the tool itself as the implementation of T.
            RegisterService(typeof(T));
        }

        /// <summary>
        /// A call with a single argument binds to this overload rather than the one with the
        /// optional flag, and it registers the service as removable.
        /// </summary>
        protected void RegisterService<T>(T serviceInstance)
        {
            AddServiceTo(typeof(T), serviceInstance);
        }

        //------------------------------------
        protected void RegisterServiceLazy<T>(Func<T> serviceProvider)
        {
            // Copied to a local so the null check and the call below use the same container
            // reference.
            var cont = Owner;
            if (cont == null)
            {
                return;
            }

            // The two arguments passed to the callback by the container are ignored. The container
            // decides when, and how often, to call serviceProvider.
            cont.AddService(typeof(T), (_, __) => serviceProvider());
        }

        protected void RegisterService(Type serviceType)
        {
            // The registered instance is this tool, not a new object.
            AddServiceTo(serviceType, this);
        }

        private void AddServiceTo(Type serviceType, object serviceInstance, bool isRemovable = true)
        {
            var cont = Owner;
            if (cont == null)
            {
                return;
            }

            // The fixed false and isRemovable are passed straight through to the container's
            // AddService.
            cont.AddService(serviceType, serviceInstance, false, isRemovable);
        }

        protected void RegisterService<TService>(TService serviceInstance, bool isRemovable = true)
        {
            AddServiceTo(typeof(TService), serviceInstance, isRemovable);
        }

        protected static bool IsServiceResolved<T>() where T: class
        {
            // If a creator callback is still registered for T, the service counts as unresolved
            // and the result is false; only without a callback is the container asked whether T is
            // present.
            var serviceCreator = ServiceContainerCF.GetServiceCreatorCallback<T>();
            if (serviceCreator != null)
                return false;

            return ServiceContainerCF.Instance.IsServicePresent<T>();
        }

        protected static void InterceptLazyServiceCreated<T>(Action<T> interceptPostCreatedAction) where T : class
        {
            ServiceContainerCF.InterceptLazyServiceCreated<T>(interceptPostCreatedAction);
        }

        protected void ReplaceServiceLazy<T>(Func<T> serviceProvider) where T: class
        {
            string ALLOW_NOT_YET_REGISTERED_SERVICES = "Allow not yet registered services";

            // The null check is done with an assertion and not by throwing, and it runs even when
            // Owner is null.
            global::Core.Utilities.Assertion.Assert.IsNotNull(serviceProvider, ALLOW_NOT_YET_REGISTERED_SERVICES);

            var cont = Owner;
            if (cont == null)
            {
                return;
            }

            // The old registration must be removed first so the lazy registration below can add T
            // again; with no Owner, neither step happens.
            cont.RemoveService(typeof(T));
            RegisterServiceLazy(serviceProvider);
        }

        protected object GetService(Type serviceType)
        {
            var cont = Owner;
            if (cont != null)
            {
                return cont.GetService(serviceType);
            }
            return null;
        }

        [CanBeNull]
        public T GetServiceSafe<T>() where T : class
        {
            // Stays null unless the lookup succeeds, and null is what the caller gets when Owner
            // is unset or the lookup fails.
            T service = null;

            // expectation this Getter does not fail even if not registered!
            try
            {
                var tt = Owner;
                if (tt != null)
                {
                    // An exception from the lookup, or from the cast when the container returns an
                    // object of a different type, is swallowed by the catch below, so this method
                    // gives null instead of throwing.
                    service = (T)tt.GetService(typeof(T));
                }
            }
            catch (Exception)
            {
            }

            return service;
        }

        //------------------------------------
        [NotNull]
        public T GetService<T>() where T : class
        {
            // Uses the non-throwing lookup and turns a null result, whatever its cause, into one
            // exception that names the requested type.
            var service = GetServiceSafe<T>();
            if (service != null)
            {
                return service;
            }

            throw new ApplicationException(string.Format(TextsCF.UnableToGetService, typeof(T)));
        }

        //------------------------------------
        protected virtual void ReplaceService<T>([NotNull] T serviceInstance) where T : class
        {
            string CALLER_HAVE_TO_ENSURE_NOT_NULL_ARGUMENTS = "Caller has to ensure not null arguments";

            // Checks the argument with an assertion; when Owner is unset, the replacement is then
            // skipped without any error.
            global::Core.Utilities.Assertion.Assert.IsNotNull(serviceInstance, CALLER_HAVE_TO_ENSURE_NOT_NULL_ARGUMENTS);

            var cont = Owner;
            if (cont == null)
            {
                return;
            }

            cont.ReplaceService(typeof(T), serviceInstance);
        }

        //*****************************************************

        protected virtual IServiceProvider GetServiceProvider()
        {
            // Returns Owner, so it is null whenever no container has been assigned.
            return Owner;
        }

        protected virtual void RegisterServices()
        {
        }

        protected virtual void Init()
        {
            // A second call to Init does nothing and does not raise Initialized again.
            if (isInitialized)
            {
                return;
            }
            else
            {
                isInitialized = true;
            }

            // The flag is set before the event is raised, so a handler that calls IsInitialized
            // sees true.
            Initialized.Fire(this, new ToolEventArgs(this));
        }

        protected virtual void Run()
        {
            // Uses the virtual IsInitialized, so an override of it decides whether Run is allowed;
            // a Run before Init throws.
            if (!IsInitialized())
            {
                throw new Exception(string.Format("Tool {0} is not initialized.", Name));
            }
        }

        protected virtual void Stop()
        {
        }

        protected virtual void Load(string sourcePath,
            string fileName)
        {
            //do nothing
        }

        protected virtual void Save(string destinationPath,
            string fileName)
        {
            //do nothing
        }

        protected virtual void Delete(string path,
            string fileName)
        {
            //do nothing
        }

        //************************************************

        protected virtual string[] GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            // Subclasses that need extra assemblies or files for a build target override this
            // method and the ones that follow it.
            return EMPTY_STRING_ARRAY;
        }

        protected virtual string[] GetBuildFiles(string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return EMPTY_STRING_ARRAY;
        }

        protected virtual string[] GetBuildDirectories(string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return EMPTY_STRING_ARRAY;
        }

        protected virtual string[] GetFilesToIgnore(string sourcePath,
            TargetPlatform buildTarget)
        {
            return EMPTY_STRING_ARRAY;
        }

        protected virtual string[] GetSimulationFiles(TargetPlatform buildTarget)
        {
            return EMPTY_STRING_ARRAY;
        }

        protected virtual bool IsInitialized()
        {
            // Reports only whether Init has run; nothing in this class sets it back to false.
            return isInitialized;
        }

        //************************************************

        #region ITool Members

        event EventHandler<ToolEventArgs> ITool.Initialized
        {
            // The public ITool event maps to the private event, so subscribers added here are the
            // ones Init notifies.
            add { Initialized += value; }
            remove { Initialized -= value; }
        }

        string ITool.Name
        {
            get { return Name; }
        }

        IServiceContainerCF ITool.Owner
        {
            get { return Owner; }
            // Assigning the owner here is what enables every service helper above.
            set { Owner = value; }
        }

        void ITool.RegisterServices()
        {
            RegisterServices();
        }

        void ITool.Init()
        {
            // The interface calls go to the protected virtual methods, so an override takes effect
            // whether the caller uses ITool or the subclass.
            Init();
        }

        void ITool.Run()
        {
            Run();
        }

        void ITool.Stop()
        {
            Stop();
        }

        bool ITool.IsInitialized()
        {
            return IsInitialized();
        }

        #endregion

        //************************************************

        #region IAdditionalStorage Members

        void IAdditionalStorage.Load(string sourcePath,
            string fileName)
        {
            // The storage interface forwards in the same way, and the base versions of these
            // methods do nothing.
            Load(sourcePath, fileName);
        }

        void IAdditionalStorage.Save(string destinationPath,
            string fileName)
        {
            Save(destinationPath, fileName);
        }

        void IAdditionalStorage.Delete(string path,
            string fileName)
        {
            Delete(path, fileName);
        }

        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform buildTarget)
        {
            return GetReferencedAssemblies(buildTarget);
        }

        string[] IAdditionalStorage.GetBuildFiles(string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            // An override such as ReferenceSampleManager.GetBuildFiles is reached through this
            // forwarding call.
            return GetBuildFiles(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetBuildDirectories(string sourcePath,
            string fileName,
            TargetPlatform buildTarget)
        {
            return GetBuildDirectories(sourcePath, fileName, buildTarget);
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string sourcePath,
            TargetPlatform buildTarget)
        {
            return GetFilesToIgnore(sourcePath, buildTarget);
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform buildTarget)
        {
            // Returns the shared empty array unless a subclass supplies simulation files.
            return GetSimulationFiles(buildTarget);
        }

        #endregion
    }
}
