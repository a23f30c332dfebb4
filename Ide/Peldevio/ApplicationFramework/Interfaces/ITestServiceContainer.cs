/*
 * A service container for tests that can register mock services and be cleared.
 */
using System;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITestServiceContainer : IServiceContainer
    {
        void AddMockService( Type serviceType, object serviceInstance );
        void Clear();
    }
}
