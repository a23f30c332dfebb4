/*
 * Process-wide registry, reached through the single Instance, that maps a contract type to one
 * implementation object. The concurrent dictionary lets threads register and resolve at the same
 * time.
 */
using System;
using System.Collections.Concurrent;

namespace ValleNia.Services
{
    public class ServiceContainer
    {
        private readonly ConcurrentDictionary<Type, object> m_ServiceMap;
        private static readonly ServiceContainer ServiceContainerInstance = new ServiceContainer();

        private ServiceContainer()
        {
            m_ServiceMap = new ConcurrentDictionary<Type, object>();
        }

        public static ServiceContainer Instance
        {
            get { return ServiceContainerInstance; }
        }

        public void AddService<TServiceContract>(TServiceContract implementation)
            where TServiceContract : class
        {
            // less agressive - try adding
            if (!m_ServiceMap.TryAdd(typeof(TServiceContract), implementation))
                m_ServiceMap[typeof(TServiceContract)] = implementation;
        }

        public TServiceContract GetService<TServiceContract>()
            where TServiceContract : class
        {
            object result;
            // The key is the type argument, not the object's runtime type. After
            // AddService<IMessageBoxService>(x), GetService<MessageBoxService>() returns null;
            // unregistered contracts also return null.
            m_ServiceMap.TryGetValue(typeof(TServiceContract), out result);
            return result as TServiceContract;
        }
    }
}
