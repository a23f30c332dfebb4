/*
 * Declares a COM-visible service container extending IServiceProvider, where services are added as
 * instances or creator callbacks, by generic type or Type, then removed or replaced, with
 * overloads taking promote and isRemovable flags.
 */
using System;
using System.Runtime.InteropServices;

namespace Core.Api.Service
{
    [ComVisible(true)]
    public interface IServiceContainerCF : IServiceProvider
    {
        void AddService<TService>(TService serviceInstance);

        void RemoveService<TService>();

        void ReplaceService<TService>(TService serviceInstance);

        void AddService(Type serviceType, ServiceCreatorCallbackCF callback);

        void AddService(Type serviceType, object serviceInstance);

        void AddService(Type serviceType, ServiceCreatorCallbackCF callback, bool promote);

        void AddService(Type serviceType, object serviceInstance, bool promote);

        void AddService(Type serviceType, object serviceInstance, bool promote, bool isRemovable);

        void RemoveService(Type serviceType);

        void RemoveService(Type serviceType, bool promote);

        void ReplaceService(Type serviceType, object serviceInstance);
    }

    /// <summary>
    /// An alternative to a ready instance: it receives the container and the requested type and
    /// returns the service object.
    /// </summary>
    [ComVisible(true)]
    public delegate object ServiceCreatorCallbackCF(IServiceContainerCF container, Type serviceType);
}
