/*
 * Generic wrappers that turn a type argument into the Type key used by service containers and
 * providers, so callers write GetService<T>() instead of passing typeof and casting the result.
 */
using System.ComponentModel.Design;
using Core.Api.Service;

namespace System
{
  public static class ServiceProviderExtensions
  {
    public static TServiceType GetService<TServiceType>(this IServiceContainerCF serviceProvider)
    {
      // A direct cast, so an object registered under this key that is not a TServiceType throws
      // InvalidCastException; a missing service gives null for reference types but throws for
      // value types.
      return (TServiceType)serviceProvider.GetService(typeof(TServiceType));
    }

    public static void AddService<TServiceType>(this IServiceContainerCF serviceContainer, ServiceCreatorCallback callback)
    {
      serviceContainer.AddService(typeof(TServiceType), callback);
    }

    /// <summary>
    /// The key is the compile-time TServiceType, not the runtime type of serviceInstance, so
    /// lookups must use that same type argument.
    /// </summary>
    public static void AddService<TServiceType>(this IServiceContainer serviceContainer, TServiceType serviceInstance)
    {
      serviceContainer.AddService(typeof(TServiceType), serviceInstance);
    }

    public static void AddService<TServiceType>(this IServiceContainer serviceContainer, ServiceCreatorCallback callback)
    {
      serviceContainer.AddService(typeof(TServiceType), callback);
    }

    public static void RemoveService<TServiceType>(this IServiceContainer serviceContainer)
    {
      serviceContainer.RemoveService(typeof(TServiceType));
    }

    /// <summary>
    /// For a standard IServiceContainer, promote set to true also removes the service from parent
    /// containers.
    /// </summary>
    public static void RemoveService<TServiceType>(this IServiceContainer serviceContainer, bool promote)
    {
      serviceContainer.RemoveService(typeof(TServiceType), promote);
    }

    public static TServiceType GetService<TServiceType>(this IServiceProvider serviceProvider)
    {
      return (TServiceType)serviceProvider.GetService(typeof(TServiceType));
    }
  }
}
