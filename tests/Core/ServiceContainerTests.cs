using System;
using System.Collections.Generic;
using Core.Api.Service;
using Core.Api.Service.Exceptions;
using Core.Api.Service.Setup;
using Core.Utilities.CoreService;
using Xunit;

namespace Tests.CoreParts
{
    [Collection(ServiceContainerCollection.Name)]
    public class ServiceContainerTests
    {
        public interface IPlainService
        {
        }

        public interface IEngineService : ICoreService
        {
        }

        private sealed class PlainService : IPlainService
        {
        }

        private sealed class EngineService : IEngineService
        {
        }

        private static ServiceContainerCF EmptyContainer(bool allowLazy)
        {
            var container = ServiceContainerCF.Instance;
            container.Clear();
            ((IServiceContainerSetup)container).AllowResolvingLazyRegisteredServices = allowLazy;
            return container;
        }

        [Fact]
        public void AServiceThatIsNotRegisteredIsNotAvailable()
        {
            EmptyContainer(true);

            Assert.Throws<ServiceNotAvailableException>(() => ServiceContainerCF.GetService<IPlainService>());
            Assert.Null(ServiceContainerCF.GetServiceSafe<IPlainService>());
            var lazy = ServiceContainerCF.GetServiceLazy<IPlainService>();
            ServiceContainerCF.Instance.AddService(typeof(IPlainService), new PlainService());
            Assert.IsType<PlainService>(lazy.Value);
        }

        [Fact]
        public void ALazyRegistrationIsCreatedOnceOnFirstUse()
        {
            var container = EmptyContainer(true);
            int created = 0;
            container.AddService(typeof(IPlainService), (c, t) => { created++; return new PlainService(); });

            Assert.Equal(0, created);
            var first = ServiceContainerCF.GetService<IPlainService>();
            Assert.Same(first, ServiceContainerCF.GetService<IPlainService>());
            Assert.Equal(1, created);
        }

        [Fact]
        public void BeforeTheStartAllowsItOnlyCoreServicesResolveLazily()
        {
            var container = EmptyContainer(false);
            var refused = new List<Type>();
            EventHandler<ServiceEventArgs> onRefused = (s, e) => refused.Add(e.ServiceType);
            ((IServiceContainerSetup)container).UnallowedLazyServiceResolving += onRefused;
            try
            {
                container.AddService(typeof(IPlainService), (c, t) => new PlainService());
                container.AddService(typeof(IEngineService), (c, t) => new EngineService());

                Assert.IsType<EngineService>(ServiceContainerCF.GetService<IEngineService>());
                Assert.Null(ServiceContainerCF.GetServiceSafe<IPlainService>());
                Assert.Equal(new[] { typeof(IPlainService) }, refused);
            }
            finally
            {
                ((IServiceContainerSetup)container).UnallowedLazyServiceResolving -= onRefused;
            }
        }

        [Fact]
        public void AServiceTypeIsRegisteredOnlyOnceAndOnlyWithAnInstanceOfIt()
        {
            var container = EmptyContainer(true);
            container.AddService(typeof(IPlainService), new PlainService());

            Assert.Throws<ArgumentException>(() => container.AddService(typeof(IPlainService), new PlainService()));
            Assert.Throws<ArgumentException>(() => container.AddService(typeof(IEngineService), new PlainService()));
            Assert.Throws<ArgumentNullException>(() => container.AddService(typeof(IEngineService), (object)null));
        }
    }
}
