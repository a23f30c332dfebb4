namespace Core.Api.Service {
                                    using System;
                                    using System.Collections;
                                    using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Weldera.Signature;
  using Core.Api.Service.Exceptions;
  using Core.Api.Utilities;
  using Core.Utilities.Assertion;
  using Core.Utilities.CoreService;

  /// <summary>
  /// This is the main service provider that is used to host all services in Core
  /// </summary>
  public sealed class ServiceContainerCF : IServiceContainerCF, IServiceProvider, IDisposable, Setup.IServiceContainerSetup {
    /// <summary>
    /// Requests for these types return the container itself and never look in Services, so they
    /// cannot be registered or replaced.
    /// </summary>
    private static readonly Type[] m_DefaultServices = {  typeof(IServiceContainerCF),
                                                          typeof(ServiceContainerCF)};
    private static ServiceContainerCF m_ServiceContainer;

    /// <summary>
    /// Per service type, actions run once on the first GetService for that type, then the entry is
    /// removed.
    /// </summary>
    readonly Dictionary<Type, List<Action<Object>>> m_InterceptList = new Dictionary<Type, List<Action<Object>>>();
    private readonly IServiceProvider m_ParentProvider;
    private Hashtable m_Services;
    private Hashtable m_NonRemovableServices;
    /// <summary>
    /// Defaults to false: only ICoreService types, or callbacks that return an ICoreService, are
    /// resolved lazily until setup turns this on.
    /// </summary>
    private bool m_AllowResolvingLazyRegisteredServices;
    private EventHandler<ServiceEventArgs> m_UnallowedLazyServiceResolving;

    private ServiceContainerCF() { }

    /// <summary>
    /// The instance of the ServiceContainer
    /// </summary>
    public static ServiceContainerCF Instance {
      // Created on first access with no locking, so two threads racing here could each build a
      // container.
      get {
        if (m_ServiceContainer == null) {
          m_ServiceContainer = new ServiceContainerCF();
        }
        return m_ServiceContainer;
      }
    }

    /// <summary>
    /// Get a service from the ServiceContainer
    /// <para/>
    /// If this method throws an ServiceNotAvailableException in your unit test you can almost always fix it by proper use
    /// of IntegrationTest.ServiceContainerIntegrationTestBase -class as base for your test class.
    /// </summary>
    /// <typeparam name="T">Service type</typeparam>
    /// <returns>The registered service, if the type is not registered o ServiceNotAvailableException exception is thrown</returns>
    public static T GetService<T>() {
      // Any exception during resolution is swallowed by GetServiceSafe, so a failing callback also
      // ends as ServiceNotAvailableException.
      var service = GetServiceSafe<T>();
      if (service == null) {
        throw new ServiceNotAvailableException(typeof(T));
      }
      return service;
    }

    /// <summary>
    /// Get a service from the ServiceContainer
    /// </summary>
    /// <typeparam name="T">Service type</typeparam>
    /// <returns>The registered service or null, if the type is not registered</returns>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static T GetServiceSafe<T>() {
      T service = default(T);
      try {
        // The cast throws for a wrong type; that is caught, and the default of T is returned
        // instead.
        service = (T)Instance.GetService(typeof(T));
      } catch (Exception exception) {
        System.Diagnostics.Debug.WriteLine(exception.ToString());
      }
      return service;
    }

    /// <summary>
    /// Get a lazy instance of a service from the ServiceContainer
    /// <para/>
    /// The service is resolved the first time Value is called on the returned instance.
    /// </summary>
    /// <typeparam name="T">Service type</typeparam>
    /// <returns>Lazy instance to call if there is a need to waitwith resolving a service until the first time the service is used</returns>
    public static ILazy<T> GetServiceLazy<T>() where T : class {
      // Resolution is deferred to the first Value read, so a missing service throws then rather
      // than here.
      return new LazyCFWrapper<T>(GetService<T>);
    }

    /// <summary>
    /// Dynamically registers a method to be Invoked right after the service in question was created, the purpose is to possibly be able to 
    /// alter the contents of the recently created service since inner services might refere to services that in some conditions might want to be different from
    /// the original (That would have been the case of overriding or removing a service in the ServiceContainer just before the first call to the service).
    /// <para/>
    /// E.g. Unit test might want to alter the service from a default (e.g. FeatureSecurityService) to a service dedicated for that test. The FeatureSecurityService
    /// might have been resolved before the test got the chance to replace it with an (probably mocked) different FeatureSecurityService. It is sometimes for technical
    /// reaons hard to avoid that the service in question might have referred FeatureSecurityService at an early stage of the tests execution.
    /// Lazy registered services works best when it is easier to changed/manipulate things in advance or where a hand from the developer of the service provider if wanted here.
    /// <para/>
    /// For special cases where the contents of the service need manipulation (class made up neither of an interface nor with partial class structure) then this method can be used to manipulate (or
    /// even replace) just the contents of the service. To find any lazy registered service to write the rest of your intercept method take a look of which IsServicePresent(...) that returns "true", if you
    /// do "IsServicePresent(typeof(IFeatureSecurityService))" you can later retrieve that service with typecast in the argument of the the delegate beginning interceptPostCreatedAction.
    /// </summary>
    /// <typeparam name="TService">The service registered for lazy resolving</typeparam>
    /// <param name="interceptPostCreatedAction">Method that will be executed just after the service initially is created</param>
    /// <remarks>The service must be registered as a lazy type to work</remarks>
    public static void InterceptLazyServiceCreated<TService>(Action<TService> interceptPostCreatedAction) where TService : class {
      // The callback must still be in Services; once GetService has run, the entry holds the
      // created object and this assertion fails.
      Assert.IsNotNull(interceptPostCreatedAction, "An action must be provided for interception to have a purpose!");
      Assert.IsNotNull(GetServiceCreatorCallback<TService>(),
        StringExtensions.CurrentCultureFormat("A lazy service registration for {0} is not present or the service is already resolved", typeof(TService).Name)
        );
      if (!Instance.m_InterceptList.ContainsKey(typeof (TService)))
        Instance.m_InterceptList.Add(typeof (TService), new List<Action<Object>>());
      // Each action is wrapped to cast from object; a null service from GetService reaches the
      // action as null.
      Instance.m_InterceptList[typeof (TService)].Add((obj => interceptPostCreatedAction((TService) obj)));
    }

    /// <summary>
    /// Gets an extended ServiceCreatorCallback used when registering by Core. Callback has Container that the Service-objects can be used to get inner services depending on the lazy registered services
    /// and e.g. by manipulation of the ServiceContainer invoked after the first call to the service in question.
    /// <para/>
    /// Works best if an single callback in its entirety a) decides the actual type to deliver back as well as configures the release of the service (per call or per app)
    /// </summary>
    /// <typeparam name="T">The service</typeparam>
    /// <returns>Callback to service-creator-method with access to the ServiceContainer</returns>
    public static ServiceCreatorCallbackCF GetServiceCreatorCallback<T>() where T : class{
      return Instance.GetServiceCreatorCallback(typeof(T));
    }

    /// <summary>
    /// Returns true if a service (or lazy loaded service) of related type is registered in the ServiceContainer.
    /// </summary>
    public bool IsServicePresent<T>() {
      return IsServicePresent(typeof (T));
    }

    private bool IsServicePresent(Type serviceType) {
      // A lazy registration counts as present, as does a type whose callback resolved to null.
      return Services.ContainsKey(serviceType);
    }

    /// <summary>
    /// Clear all services in the ServiceContainer
    /// </summary>
    public void Clear() {
      // Removes entries without disposing them and without touching the NonRemovableServices set.
      Services.Clear();
    }

    private IServiceContainerCF Container {
      get {
        IServiceContainerCF container = null;
        if (m_ParentProvider != null) {
          // m_ParentProvider is never assigned in this class, so Container is always null here and
          // promote has no effect.
          container = (IServiceContainerCF)m_ParentProvider.GetService(typeof(IServiceContainerCF));
        }
        return container;
      }
    }

    private Hashtable Services
    {
      get
      {
        if (m_Services == null)
        {
          m_Services = new Hashtable();
        }
        return m_Services;
      }
    }

    private Hashtable NonRemovableServices {
      get {
        if (m_NonRemovableServices == null) {
          m_NonRemovableServices = new Hashtable();
        }
        return m_NonRemovableServices;
      }
    }

    public void AddService<TService>(TService serviceInstance) {
      AddService(typeof(TService), serviceInstance, false);
    }

    public void AddService(Type serviceType, ServiceCreatorCallbackCF callback) {
      AddService(serviceType, callback, false);
    }

    public void AddService(Type serviceType, object serviceInstance)
    {
      AddService(serviceType, serviceInstance, false);
    }

    /// <summary>
    /// Add a service with the correct type (interface) and callback method
    /// </summary>
    /// <param name="serviceType">The service type (e.g. typeof(IFeatureSecurityService), typeof(ILicensingService)</param>
    /// <param name="callback">the callback</param>
    /// <param name="promote">If true and a parent container exists, the service is added to the parent container</param>
    /// <exception cref="ArgumentException"></exception>
    public void AddService(Type serviceType, ServiceCreatorCallbackCF callback, bool promote) {
      // Promotion is checked before the null checks, so a promoted call hands even null arguments
      // to the parent.
      if (promote && Container != null) {
        IServiceContainerCF serviceContainer = Container;
        if (serviceContainer != null) {
          serviceContainer.AddService(serviceType, callback, promote);
          return;
        }
      }
      if (serviceType == null)
        throw new ArgumentNullException("serviceType");
      if (callback == null)
        throw new ArgumentNullException("callback");
      // Duplicate registrations throw; use ReplaceService to swap an existing entry.
      if (Services.ContainsKey(serviceType))
        throw new ArgumentException("Service already exists.", "serviceType");
      Services[serviceType] = callback;
    }

    /// <summary>
    /// Add a service or a instance with the correct type and instance (instance can be callback method or service itself based)
    /// </summary>
    public void AddService(Type serviceType, object serviceInstance, bool promote) {
      if (promote && Container != null) {
        IServiceContainerCF serviceContainer = Container;
        if (serviceContainer != null) {
          serviceContainer.AddService(serviceType, serviceInstance, promote);
          return;
        }
      }
      if (serviceType == null)
        throw new ArgumentNullException("serviceType");
      if (serviceInstance == null)
        throw new ArgumentNullException("serviceInstance");
      // A callback is stored as is; otherwise the instance must be of serviceType unless it is a
      // COM object.
      if (!(serviceInstance is ServiceCreatorCallbackCF) && !serviceInstance.GetType().IsCOMObject && !serviceType.IsInstanceOfType(serviceInstance))
        throw new ArgumentException("ErrorInvalidServiceInstance");
      if (Services.ContainsKey(serviceType))
        throw new ArgumentException("Service already exists.", "serviceType");
      Services[serviceType] = serviceInstance;
    }

    /// <summary>
    /// Add a service or a instance with the correct type and instance such that it can not be removed
    /// </summary>
    public void AddService(Type serviceType, object serviceInstance, bool promote, bool isRemovable) {
      // The type is recorded as non-removable before AddService runs, so a failed add still leaves
      // it locked; a second non-removable add for the same type throws from Hashtable.Add.
      if (!isRemovable) {
        NonRemovableServices.Add(serviceType, serviceInstance);
      }
      AddService(serviceType, serviceInstance, promote);
    }

    /// <summary>
    /// Dispose all IDisposable services in the ServiceContainer
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing) {
      if (disposing) {
        // The field is cleared first so that later Services access starts a new, empty table.
        Hashtable services = m_Services;
        m_Services = null;
        if (services != null) {
          // Unresolved callbacks are not IDisposable, so only created instances are disposed.
          foreach (object service in services.Values) {
            var disposable = service as IDisposable;
            if (disposable != null) {
              disposable.Dispose();
            }
          }
        }
      }
    }

    /// <summary>
    /// Get a service through with the correct type 
    /// </summary>
    /// <param name="serviceType">The service type</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <returns>the object if the service is available otherwise null</returns>
    public object GetService(Type serviceType) {
      Assert.IsNotNull(serviceType, "The value cannot be null");
      object service = null;

      if (m_DefaultServices != null)
      {
        foreach (Type defaultService in m_DefaultServices)
        {
          if (serviceType == defaultService)
          {
            service = this;
            break;
          }
        }
      }

      if (service == null)
      {
        // Hashtable returns null for a missing key instead of throwing.
        service = Services[serviceType];
      }

      var callback = service as ServiceCreatorCallbackCF;
      if (callback != null) {
        // The callback runs only once: its result, or null, overwrites the callback at line 540.
        service = GetRequestedService(serviceType, callback);
        // A result not assignable to serviceType, apart from COM objects, is discarded and stored
        // as null.
        if (service != null && !service.GetType().IsCOMObject && !serviceType.IsAssignableFrom(service.GetType())) {
          service = null;
        }
        // A null result replaces the callback, so later calls return null without retrying
        // creation.
        Services[serviceType] = service;
      }
      if (service == null && m_ParentProvider != null) {
        service = m_ParentProvider.GetService(serviceType);
      }

      // Interceptors run after creation or a parent lookup and may receive null; they are cleared
      // so they fire only once.
      if (m_InterceptList.ContainsKey(serviceType)) {
        foreach (Action<Object> callbackAction in m_InterceptList[serviceType])
          callbackAction(service);
        m_InterceptList[serviceType].Clear();
        m_InterceptList.Remove(serviceType);
      }
      return service;
    }



    private object GetRequestedService(Type serviceType, ServiceCreatorCallbackCF serviceCreatorCallback) {
      // The type test lets core services skip the check; otherwise the created object is tested,
      // so an ICoreService implementation registered under a non-core type still passes.
      if (!m_AllowResolvingLazyRegisteredServices && !IsCoreService(serviceType)) {
        var service = serviceCreatorCallback(this, serviceType);
        if (!m_AllowResolvingLazyRegisteredServices && !IsCoreService(service)) {
          // The service the callback created is dropped and null returned, which GetService then
          // stores for the type.
          m_UnallowedLazyServiceResolving.Fire(
            this,
            new ServiceEventArgs(serviceType)
            );
          return null;
        }
        return service;
      }
      return serviceCreatorCallback(this, serviceType);
    }

    /// <summary>
    /// Gets an extended ServiceCreatorCallback used when registering. Returns null if the service has been used before the method was called or the service is not registered
    /// with a ServiceCreatorCallback in the first place. Callback has Container that the Service-objects can be used to get inner services depending on the lazy registered
    /// services and e.g. by manipulation of the ServiceContainer invoked after the first call to the service in question.
    /// 
    /// Works best if an single callback in its entirety a) decides the actual type to deliver back as well as configures the release of the service (per call or per app)
    /// </summary>
    public ServiceCreatorCallbackCF GetServiceCreatorCallback(Type serviceType)
    {
      // Returns null once the service is resolved or when it was added as a plain instance.
      return Services[serviceType] as ServiceCreatorCallbackCF;
    }

    /// <summary>
    /// Removes a service through the correct type
    /// </summary>
    public void RemoveService<TService>() {
      RemoveService(typeof(TService));
    }

    /// <summary>
    /// Removes a service through the correct type and promote
    /// </summary>
    public void RemoveService(Type serviceType) {
      RemoveService(serviceType, false);
    }

    /// <summary>
    /// Removes a service through the correct type and promote
    /// </summary>
    public void RemoveService(Type serviceType, bool promote) {
      Assert.IsNotNull(serviceType, "The value cannot be null");
      // Non-removable types fail here, before promotion is considered.
      Assert.IsFalse(NonRemovableServices.ContainsKey(serviceType), StringExtensions.InvariantFormat("Service of type {0} can not be removed.", serviceType.Name));
      if (promote && Container != null) {
        IServiceContainerCF serviceContainer = Container;
        if (serviceContainer != null) {
          serviceContainer.RemoveService(serviceType, promote);
          return;
        }
      }
      if (serviceType == null)
        throw new ArgumentNullException("serviceType");
      // Removing a type that is not registered does nothing.
      Services.Remove(serviceType);
    }

    /// <summary>
    /// Replace a service instance of its type
    /// </summary>
    public void ReplaceService<TService>(TService serviceInstance) {
      ReplaceService(typeof(TService), serviceInstance);
    }

    /// <summary>
    /// Replace a service instance of a specific type
    /// </summary>
    /// <param name="serviceType">service type</param>
    /// <param name="serviceInstance">service instance</param>
    public void ReplaceService(Type serviceType, object serviceInstance) {
      Assert.IsNotNull(serviceType, "The value cannot be null");
      Assert.IsNotNull(serviceInstance, "The value cannot be null");
      Assert.IsTrue(IsServicePresent(serviceType), StringExtensions.CurrentCultureFormat("Service: {0} has not been registered and cannot be replaced.", serviceType));
      // Lazy registrations cannot be replaced; pending interceptors would be left without a
      // callback.
      Assert.IsNull(Services[serviceType] as ServiceCreatorCallbackCF,
        StringExtensions.CurrentCultureFormat(
          "A lazy registered service ({0}) cannot be replaced by a non " +
          "lazy service, since it is counter intuitive and also the intercept list behavior would be undefined",
          serviceType)
        );
      // Remove then add keeps the type check of AddService; both fail on non-removable types.
      RemoveService(serviceType);
      AddService(serviceType, serviceInstance);
    }

    #region non-api

    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    bool Setup.IServiceContainerSetup.AllowResolvingLazyRegisteredServices {
      get {
        return m_AllowResolvingLazyRegisteredServices;
      }
      set {
        m_AllowResolvingLazyRegisteredServices = value;
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    event EventHandler<ServiceEventArgs> Setup.IServiceContainerSetup.UnallowedLazyServiceResolving {
      add {
        m_UnallowedLazyServiceResolving += value;
      }
      remove {
        m_UnallowedLazyServiceResolving -= value;
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
    IEnumerable<Type> Setup.IServiceContainerSetup.GetRegisteredServiceTypes() {
      // Lists all registered keys, whether lazy, resolved or resolved to null.
      return Services.Keys.Cast<Type>();
    }

    private static bool IsCoreService(object service) {
      return service is ICoreService;
    }

    private static bool IsCoreService(Type type) {
      return typeof (ICoreService).IsAssignableFrom(type);
    }
    #endregion
  }
}
