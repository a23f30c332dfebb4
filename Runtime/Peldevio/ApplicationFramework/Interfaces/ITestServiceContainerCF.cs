using System;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A service container that also accepts mock services.
    /// </summary>
    public interface ITestServiceContainerCF : IServiceContainerCF
    {
        /// <summary>
        /// Registers a replacement service for tests.
        /// </summary>
        void AddMockService(Type serviceType, object serviceInstance);

        /// <summary>
        /// Removes all registered services, so each test starts empty.
        /// </summary>
        void Clear();
    }
}
