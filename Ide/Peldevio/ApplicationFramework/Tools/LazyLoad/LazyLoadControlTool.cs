using System;
using System.Collections.Generic;
using Core.Api.Application;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Service.Setup;
using Core.Api.Tools;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.LazyLoad
{
    /// <summary>
    /// This tool guarantees that all lazy services are already loaded before the SplashScreen is closed.
    /// </summary>
    /// <remarks>
    /// Do NOT make changes to this class unless you know <b>EXACTLY</b> what you are doing!!!
    /// </remarks>
    [PeldevioTool]
    [DependentUpon(typeof(WelcomeScreen.WelcomeScreenTool))]
    internal class LazyLoadControlTool : ToolBaseIde
    {
        private readonly ILazy<IWelcomeScreenGreetingService> m_welcomeScreenGreetingService;
        
        /// <summary>
        /// Runs once, before the first instance is created, so the lock is in place before any tool
        /// constructor can resolve a lazy service.
        /// </summary>
        static LazyLoadControlTool()
        {
            IServiceContainerSetup serviceContainer = ServiceContainerCF.Instance;
            
            EnsureContainerLazyServices(serviceContainer);

            // Lazy resolution stays blocked from type load until the welcome screen's first
            // greeting re-enables it; any earlier lazy resolve raises
            // UnallowedLazyServiceResolving.
            serviceContainer.AllowResolvingLazyRegisteredServices = false;
            serviceContainer.UnallowedLazyServiceResolving += LazyLock;
        }

        private static void EnsureContainerLazyServices(IServiceContainerSetup serviceContainer)
        {
            var registeredServices = serviceContainer.GetRegisteredServiceTypes().Select(t => t.Name).OrderBy(n => n).ToArray();
            var lazyServices = GetLazyServices().Select(t => t.Name).OrderBy(n => n).ToArray();

            // Both name lists are sorted before comparing, so the container's registered types
            // must match GetLazyServices exactly, name for name.
            Assert.IsTrue(lazyServices.SequenceEqual(registeredServices), "Container lazy services were incorrectly implementd. Please fix!");
            // The expected count is fixed here, so adding or removing a lazy service means
            // updating this number as well as the list.
            Assert.IsTrue(lazyServices.Count() == 3, "Incorrect lazy services list length. Please fix!");
        }

        private static void LazyLock(object sender, ServiceEventArgs e)
        {
            // Throwing here aborts the resolve, naming the service type that was requested too
            // early.
            throw new NotSupportedException(string.Format("Only those services that were added to initialization process may be loaded lazily. Unallowed: {0}", e.ServiceType.FullName));
        }

        /// <summary>
        /// List of lazy services, IMPORTANT: Keep in alphabetical order!
        /// </summary>
        /// <remarks>
        /// Maintains a correct set of all services added with <see cref="RegisterLazyService{TServiceInterface,TServiceImplementation}"/>
        /// within the tools registerd into this tool dependency scope.
        /// </remarks>
        private static IEnumerable<Type> GetLazyServices()
        {
            yield return typeof(ICoreApplication);
            yield return typeof(IMefCatalogService);
            yield return typeof(IToolManagerIde);
        }

        public LazyLoadControlTool()
            : this(GetServiceLazy<IWelcomeScreenGreetingService>())
        {
            
        }

        public LazyLoadControlTool(ILazy<IWelcomeScreenGreetingService> welcomeScreenGreetingService)
        {
            // The parameterless constructor passes GetServiceLazy's result, so this rejects a
            // missing greeting service early.
            Assert.IsNotNull(welcomeScreenGreetingService, "welcomeScreenGreetingService was null");

            m_welcomeScreenGreetingService = welcomeScreenGreetingService;
        }

        protected override void RegisterServices()
        { 
            base.RegisterServices();
            // Subscribing resolves the greeting service itself, so it must be reachable while lazy
            // resolving is still blocked.
            m_welcomeScreenGreetingService.Value.FirstGreeting += WelcomeScreenFirstGreeting;
        }

        private void WelcomeScreenFirstGreeting(object sender, EventArgs e)
        {
            // Lifts the lock for the whole container; nothing here sets it back to false.
            ((IServiceContainerSetup)ServiceContainerCF.Instance).AllowResolvingLazyRegisteredServices = true;
        }
    }
}
