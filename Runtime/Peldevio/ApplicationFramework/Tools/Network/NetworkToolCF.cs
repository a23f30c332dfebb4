/*
 * Registers under INetworkService whatever implementation the platform factory creates, using the
 * tool name NetworkServiceCF.
 */
namespace Peldevio.ApplicationFramework.Tools.Network
{
    using Core.Api.DI.PlatformFactory;
    using Interfaces;
    using Common.Tools;

    public class NetworkToolCF : ToolBase
    {
        public NetworkToolCF()
        {
            this.Name = "NetworkServiceCF";
        }

        protected override void RegisterServices()
        {
            var serviceToRegister = this.GetService<IPlatformFactoryService>().Create<INetworkService>();
            // A null from the factory leaves the interface unregistered rather than registering
            // null.
            if (serviceToRegister != null)
            {
                // registering the service with CF
                this.RegisterService<INetworkService>(serviceToRegister);
            }
        }
    }
}
