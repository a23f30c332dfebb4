/*
 * Registers a FastLoggingFeatureLogicServiceIde as the IDE's IFastLoggingFeatureLogicService and
 * gives the tool a fixed display name.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Datalogger.Features
{
    [PeldevioTool]
    public class FastLoggingFeatureLogicToolIde : ToolBaseIde
    {
        protected override void Init()
        {
            base.Init();
            // Set after base.Init so this value is the one left in place.
            Name = "Fast Logging Feature Logic Tool";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IFastLoggingFeatureLogicService>(new FastLoggingFeatureLogicServiceIde());
        }
    }
}
