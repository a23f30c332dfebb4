using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Platform;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Localization;

namespace Peldevio.ApplicationFramework.Tools
{
  /// <summary>
  /// Base class for tools that register services and provide additional storage.
  /// </summary>
  /// <seealso cref="ITool"/>
  /// <seealso cref="IAdditionalStorage"/>
  public abstract class ToolBase : ITool, IAdditionalStorage
  {

    #region Static fields

    private static readonly string[] empty = new string[0];

    #endregion

    #region Private fields
    private string name;
    private bool isInitialized;
    private event EventHandler<ToolEventArgs> initialized;
    private IServiceContainerCF serviceContainerCF;
    #endregion Private fields

    #region Protected properties

    /// <summary>
    /// Gets or sets the name of the tool.
    /// </summary>
    /// <value>The name of the tool.</value>
    /// <remarks>
    /// If no name was set, this property returns the tool's class name.
    /// </remarks>
    protected string Name
    {
      get
      {
        return name ?? GetType().Name;
      }
      set
      {
        name = value;
      }
    }

    /// <summary>
    /// Gets the owner of this tool.
    /// </summary>
    [XmlIgnore]
    protected IServiceContainerCF Owner
    {
      get
      {
        return serviceContainerCF;
      }
      set
      {
        serviceContainerCF = value;
      }
    }
    #endregion Protected properties

    #region Protected methods

    /// <summary>
    /// Registers the specified service type.
    /// </summary>
    /// <typeparam name="T">The type of service to add.</typeparam>
    /// <remarks>
    /// A service is registered in an owner's service container.
    /// </remarks>
    protected void RegisterService<T>()
    {
      RegisterService(typeof(T));
    }

    /// <summary>
    /// Registers an instance of the specified service type.
    /// </summary>
    /// <typeparam name="T">The type of service to add.</typeparam>
    /// <param name="serviceInstance">An instance of a service to add.</param>
    /// <remarks>
    /// A service is registered in an owner's service container.
    /// </remarks>
    protected void RegisterService<T>(T serviceInstance)
    {
      RegisterService(typeof(T), serviceInstance);
    }

    protected void RegisterNamedService<T>(string name, T serviceInstance)
    {
      Peldevio.ApplicationFramework.Common.Tools.ServiceContainerExtensions.RegisterNamedService(Owner, name, serviceInstance);
    }

    protected void RegisterServiceLazy<T>(Func<T> serviceProvider)
    {
      if (Owner != null)
      {
        Owner.AddService(typeof(T), (s, req) => serviceProvider());
      }
    }

    /// <summary>
    /// Registers this tool as the specified service type.
    /// </summary>
    /// <param name="serviceType">The type of service to add.</param>
    /// <remarks>
    /// A service is registered in an owner's service container.
    /// </remarks>
    protected void RegisterService(Type serviceType)
    {
      RegisterService(serviceType, this, true);
    }

    private void RegisterService(Type serviceType, object serviceInstance, bool isRemovable = true)
    {
      IServiceContainerCF owner = Owner;

      while (owner != null)
      {
        owner.AddService(serviceType, serviceInstance, false, isRemovable);
        break;
      }
    }

    /// <summary>
    /// Registers the specified service type in an owner's service container.
    /// </summary>
    /// <typeparam name="TService">The type of service to add.</typeparam>
    /// <param name="serviceInstance">An instance of a service to add.</param>
    /// <param name="isRemovable">
    /// A boolean value that indicates whether the service can be removed from the container.
    /// </param>
    /// <remarks>
    /// A service is registered in an owner's service container.
    /// </remarks>
    protected void RegisterService<TService>(TService serviceInstance, bool isRemovable = true)
    {
      RegisterService(typeof(TService), serviceInstance, isRemovable);
    }

    /// <summary>
    /// Specifies whether the service has been resolved (ie, instantiated). Useful for the lazy creation approach.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>True if it has been resolved; otherwise false.</returns>
    protected static bool IsServiceResolved<T>() where T : class
    {
      // If the service is created lazily, it is not present in the ServiceContainer until it is resolved
      return ServiceContainerCF.GetServiceCreatorCallback<T>() != null
        ? ServiceContainerCF.Instance.IsServicePresent<T>() : false;
    }

    /// <summary>
    /// When a service that is created lazily has just been created, interception will allow the service 
    /// to be modified before it is bound to the container.
    /// </summary>
    /// <remarks>
    /// This can be called within any static constructor in the assembly that defines the lazily created service. 
    /// For example:
    /// <code>
    /// static ()
    /// {
    ///   ServiceContainerCF.InterceptLazyServiceCreated{IResouceManagerProvider}(i => i.SupportCustomQueriesEventHandling = false);
    /// }
    /// </code>
    /// </remarks>
    protected static void InterceptLazyServiceCreated<T>(Action<T> interceptPostCreatedAction) where T : class
    {
      ServiceContainerCF.InterceptLazyServiceCreated(interceptPostCreatedAction);
    }

    /// <summary>
    /// Replaces the service with the given lambda function that will create an instance of the service the first time it is requested.
    /// This will create the service in a lazy way, thus making for faster startup.
    /// </summary>
    /// <typeparam name="T">the service type</typeparam>
    /// <param name="serviceProvider">the lambda the provides an instance of the service</param>
    /// <remarks>
    /// A service is registered in an owner's service container.
    /// </remarks>
    protected void ReplaceServiceLazy<T>(Func<T> serviceProvider) where T : class
    {
      Assert.IsNotNull(serviceProvider, "serviceProvider is null");
      {
        if (Owner != null)
          Owner.RemoveService(typeof(T));
      }

      RegisterServiceLazy(serviceProvider);
    }

    /// <summary>
    /// Gets a service object of the specified type.
    /// </summary>
    /// <param name="serviceType">The type of service to get.</param>
    /// <returns>An instance of a service.</returns>
    protected object GetService(Type serviceType)
    {
      IServiceContainerCF owner = Owner;
      while (owner != null)
      {
        return owner.GetService(serviceType);
      }

      return null;
    }

    /// <summary>
    /// Gets a service object of the specified type safely.
    /// </summary>
    /// <typeparam name="T">The type of service to get.</typeparam>
    /// <returns>An instance of a service.</returns>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public T GetServiceSafe<T>() where T : class
    {
      T service = null;
      try
      {
        IServiceProvider serviceProvider = Owner;
        if (serviceProvider != null)
        {
          service = (T)serviceProvider.GetService(typeof(T));
        }
      }
      catch (Exception)
      {
        // If we're running console tools, we may not have access to all the input tools that GetService might require, so that could throw.
        // Therefore, ignore the exception.
      }
      return service;
    }

    /// <summary>
    /// Gets a service object of the specified type.
    /// </summary>
    /// <typeparam name="T">The type of service to get.</typeparam>
    /// <returns>An instance of a service.</returns>
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    public T GetService<T>() where T : class
    {
      T service = GetServiceSafe<T>();
      if (service == null)
      {
        throw new ApplicationException(Texts.LocalizedText.InvariantFormat(typeof(T)));
      }
      return service;
    }


    /// <summary>
    /// Replaces an instance of the specified service type in an owner's service
    /// container.
    /// </summary>
    /// <typeparam name="T">The type of service to add.</typeparam>
    /// <param name="serviceInstance">An instance of a service to add.</param>
    /// <remarks>
    /// A service is registered in an owner's service container.
    /// </remarks>
    protected virtual void ReplaceService<T>(T serviceInstance) where T : class
    {
      Assert.IsNotNull(serviceInstance, "serviceInstance is null");
      IServiceContainerCF owner = Owner;
      while (owner != null)
      {
        owner.ReplaceService(typeof(T), serviceInstance);
        break;
      }
    }

    /// <summary>
    /// Gets a service provider from the owner of this tool.
    /// </summary>
    /// <returns>A service provider from the owner of this tool.</returns>
    protected virtual IServiceProvider GetServiceProvider()
    {
      return Owner;
    }

    /// <summary>
    /// Registers the services provided by the tool.
    /// </summary>
    /// <remarks>
    /// <para>This method allows (and expects) a tool to register the services it is providing to the rest of the tools.</para>
    /// </remarks>
    protected virtual void RegisterServices()
    {
    }

    /// <summary>
    /// Initializes this tool.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method is always called by the <see cref="ITool"/> interface.
    /// </para>
    /// <para>
    /// This method fires the <see cref="ITool.Initialized"/> event if the tool is not
    /// yet initialized.
    /// </para>
    /// <para>
    /// Remember to call this base method if overwritten.
    /// </para>
    /// </remarks>
    protected virtual void Init()
    {
      if (isInitialized)
        return;
      isInitialized = true;
      initialized.Fire(this, new ToolEventArgs(this));
    }

    /// <summary>
    /// Runs this tool.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method is always called by the <see cref="ITool"/> interface.
    /// </para>
    /// </remarks>
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    protected virtual void Run()
    {
      if (!IsInitialized())
        throw new Exception(Texts.NotInitializedException.InvariantFormat(Name));
    }

    /// <summary>
    /// Stops this tool.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method is always called by the <see cref="ITool"/> interface.
    /// </para>
    /// </remarks>
    protected virtual void Stop()
    {
    }


    /// <summary>
    /// This is called when the tool gets loaded from the project file. This method allows the tool to load any auxiliary data.
    /// </summary>
    protected virtual void Load(string sourcePath, string fileName)
    {
    }

    /// <summary>
    /// This is called when the tool gets saved to the project file. This method allows the tool to save any auxiliary data that was not saveable in the standard xml project file. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// Do not delete or change the original file or directory, as this would cause a subsequent save-operation to be lost.
    /// </para>
    /// </remarks>
    protected virtual void Save(string destinationPath, string fileName)
    {
    }

    /// <summary>
    /// This is called when the tool gets deleted from the explorer. Allows the tool to delete any auxilliary files.
    /// </summary>
    protected virtual void Delete(string path, string fileName)
    {
    }

    /// <summary>
    /// Returns a list of assemblies that the tool is dependent on. FileNames must contain relative path from the build root directory, and file/directory separator must be '/'.
    /// </summary>
    protected virtual string[] GetReferencedAssemblies(TargetPlatform buildTarget)
    {
      return empty;
    }

    /// <summary>
    /// Returns a list of files that are required for full execution of the tool. FileNames must contain relative path from the build root directory, and file/directory separator must be '/'.
    /// Note that any changes to these files in a distributed system is not guaranteed to propagate.
    /// </summary>
    protected virtual string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
      return empty;
    }

    /// <summary>
    /// Returns a list of directories which are to be transfered to the target system. All directories will be transferred from source to destination, so any new files and changes in these directories will be
    /// propagated to the target. FileNames most contain relative path from the build root directory, and file/directory separator must be '/'.
    /// </summary>
    protected virtual string[] GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
      return empty;
    }

    /// <summary>
    /// Returns a list of files in this directory which should not be transferred to the target system when a build is being done. The files here can either be existing files in the project directory, or they don't have to exist.
    /// FileNames most contain relative path from the build root directory, and file/directory separator must be '/'.
    /// </summary>
    protected virtual string[] GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
    {
      return empty;
    }

    protected virtual string[] GetSimulationFiles(TargetPlatform buildTarget)
    {
      return empty;
    }
    #endregion Protected methods

    /// <summary>
    /// Specifies whether this instance has been initialized.
    /// </summary>
    /// <returns>True if this instance has been initialized.</returns>
    /// <remarks>
    /// <para>
    /// This method should be overwritten if the object is self-initializable.
    /// </para>
    /// </remarks>
    protected virtual bool IsInitialized()
    {
      return isInitialized;
    }


    #region ITool Members

    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    event EventHandler<ToolEventArgs> ITool.Initialized
    {
      add
      {
        initialized += value;
      }

      remove
      {
        initialized -= value;
      }
    }

    string ITool.Name
    {
      get 
      {
        return Name; 
      }
    }

    IServiceContainerCF ITool.Owner
    { 
      get
      {
        return Owner; 
      }
      set 
      {
        Owner = value; 
      }
    }

    void ITool.RegisterServices()
    {
      RegisterServices();
    }

    void ITool.Init()
    {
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

    #region IAdditionalStorage Members

    void IAdditionalStorage.Load(string sourcePath, string fileName)
    {
      Load(sourcePath, fileName);
    }

    void IAdditionalStorage.Save(string destinationPath, string fileName)
    {
      Save(destinationPath, fileName);
    }

    void IAdditionalStorage.Delete(string path, string fileName)
    {
      Delete(path, fileName);
    }

    string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform buildTarget)
    {
      return GetReferencedAssemblies(buildTarget);
    }

    string[] IAdditionalStorage.GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
      return GetBuildFiles(sourcePath, fileName, buildTarget);
    }

    string[] IAdditionalStorage.GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
      return GetBuildDirectories(sourcePath, fileName, buildTarget);
    }

    string[] IAdditionalStorage.GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget)
    {
      return GetFilesToIgnore(sourcePath, buildTarget);
    }

    string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform buildTarget)
    {
      return GetSimulationFiles(buildTarget);
    }

    #endregion

    public override string ToString()
    {
      return string.IsNullOrEmpty(Name) ? GetType().Name : Name;
    }
  }

}
