/*
 * Adapts the lazily resolved target service to ITargetProvider, reading the current target's
 * platform again on each access.
 */
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools
{
    internal sealed class TargetServiceToProviderWrapper : ITargetProvider
    {
        private readonly ILazy<ITargetService> targetService;

        public TargetServiceToProviderWrapper(ILazy<ITargetService> targetService)
        {
            Assert.IsNotNull(targetService, ToolsStringResources.TargetServieToProviderWrapperNullTargetService);

            this.targetService = targetService;
        }

        public TargetPlatform PlatformID
        {
            get
            {
                var currentTartget = targetService.Value.CurrentTarget;

                // With no current target, the platform defaults to WPF, so gap checks use the WPF
                // flag.
                if (currentTartget == null)
                {
                    return TargetPlatform.WpfApplication;
                }

                return currentTartget.Id;
            }
        }
    }
}
