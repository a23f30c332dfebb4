/*
 * IDE-side tool that adds a platform-specific INativeAPI to the tool's services. The parameterless
 * constructor resolves both dependencies lazily from ServiceContainerCF and forwards them to the
 * injectable constructor. RegisterServices first does the base registrations, then evaluates the
 * platform factory and registers whatever INativeAPI instance it creates.
 */
using Core.Api.DI;
using Core.Api.DI.PlatformFactory;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Tools.Native
{
    [PeldevioTool]
    public class NativeToolIde : ToolBaseIde
    {
        private readonly ILazy<ITargetService> _targetService;
        private readonly ILazy<IPlatformFactoryService> _platformFactoryService;

        public NativeToolIde()
            : this(ServiceContainerCF.GetServiceLazy<ITargetService>(), ServiceContainerCF.GetServiceLazy<IPlatformFactoryService>())
        { }

        /// <summary>
        /// Both arguments must be non-null. The lazies are stored without being evaluated, so the
        /// platform factory is resolved only when RegisterServices runs.
        /// </summary>
        public NativeToolIde(
            ILazy<ITargetService> targetService,
            ILazy<IPlatformFactoryService> platformFactoryService)
        {
            Assert.IsNotNull(targetService);
            _platformFactoryService = platformFactoryService;
            Assert.IsNotNull(platformFactoryService);
            _targetService = targetService;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<INativeAPI>(_platformFactoryService.Value.Create<INativeAPI>());
        }
    }
}
