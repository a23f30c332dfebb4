/*
 * Registers the debugger tool. It gives the tool its display name and publishes a DebuggerService
 * as IDebuggerService. It adds DebuggerOptions to the IDE options only while DebugProjectFeature
 * is activated.
 */
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    [PeldevioTool]
    public class DebuggerTool : ToolBaseIde
    {
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;
        private readonly ILazy<IIDEOptionsService> _ideOptionsService;

        public DebuggerTool()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IIDEOptionsService>())
        {
        }

        public DebuggerTool(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<IIDEOptionsService> ideOptionsService)
        {
            _featureSecurityServiceIde = featureSecurityServiceIde;
            _ideOptionsService = ideOptionsService;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Each tool instance registers its own DebuggerService, which resolves its
            // dependencies from the container through its parameterless constructor.
            RegisterService<IDebuggerService>(new DebuggerService());
        }

        protected override void Init()
        {
            base.Init();

            // The name is set before the options are added, so it is in place even when
            // AddDebuggerOptions returns early.
            Name = RuntimeControl.RuntimeToolsTexts.DebugName;

            AddDebuggerOptions();
        }

        private void AddDebuggerOptions()
        {
            var ideOptions = _ideOptionsService.Value;

            // Without an options service, the feature check is skipped and no debugger options
            // page exists. DebuggerService then also finds no options and returns without
            // launching.
            if (ideOptions == null)
            {
                return;
            }

            if (_featureSecurityServiceIde.Value.IsActivated<DebugProjectFeature>())
            {
                ideOptions.AddOption<DebuggerOptions>();
            }
        }
    }
}
