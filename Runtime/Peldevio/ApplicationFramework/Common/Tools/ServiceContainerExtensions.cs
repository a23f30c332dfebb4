using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.Tools
{
    /// <summary>
    /// Services that a container holds under a name rather than under their type (e.g. delegates
    /// that several tools register with the same type).
    /// </summary>
    public static class ServiceContainerExtensions
    {
        private static readonly ConditionalWeakTable<IServiceContainerCF, Dictionary<string, object>> namedServices =
            new ConditionalWeakTable<IServiceContainerCF, Dictionary<string, object>>();

        /// <summary>
        /// Registers <paramref name="serviceInstance"/> in <paramref name="container"/> under
        /// <paramref name="name"/>; a later registration under the same name replaces it.
        /// </summary>
        public static void RegisterNamedService<T>(this IServiceContainerCF container, string name, T serviceInstance)
        {
            var services = namedServices.GetOrCreateValue(container);
            lock (services)
            {
                services[name] = serviceInstance;
            }
        }
    }
}
