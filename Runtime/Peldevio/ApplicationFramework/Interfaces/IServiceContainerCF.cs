/*
 * A service container that registers services by type, either as a ready-made instance or as a
 * callback that builds the instance on request. The add and remove overloads take an extra promote
 * flag.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Gets the container and the requested service type, and returns the service object to use.
    /// </summary>
    [ComVisible(true)]
    public delegate object ServiceCreatorCallbackCF(IServiceContainerCF container, Type serviceType);

    /// <summary>
    /// A container for extensibility services.
    /// </summary>
    [ComVisible(true)]
    public interface IServiceContainerCF : IServiceProvider
    {
        void AddService(Type serviceType, ServiceCreatorCallbackCF callback);

        void AddService(Type serviceType, object serviceInstance);

        void AddService(Type serviceType, ServiceCreatorCallbackCF callback, bool promote);

        void AddService(Type serviceType, object serviceInstance, bool promote);

        void RemoveService(Type serviceType);

        void RemoveService(Type serviceType, bool promote);
    }
}
