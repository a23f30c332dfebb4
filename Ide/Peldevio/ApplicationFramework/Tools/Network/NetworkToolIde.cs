using Core.Api.Feature;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Network.Features;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Network
{
    [Export(typeof(ITool))]
    public class NetworkToolIde : ToolBaseIde
    {
        public NetworkToolIde()
        {
            Name = "NetworkTool";
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void RegisterServices()
        {
            // Lazy because each platform has its own implementation and the blue devil is not cross platform
            // Sometimes it can not create the instances and break stuff even if the INetworkService is not used.
            RegisterServiceLazy(() => GetService<Core.Api.DI.PlatformFactory.IPlatformFactoryService>().Create<INetworkService>());
        }

        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // Registered with enabled set to false.
            RegisterFeatureAccess(new IpSettingsActionFeature(false));
        }

    }
}
