/*
 * Registers, after the base registrations, an INativeAPI instance created by the platform factory
 * service taken from ServiceContainerCF.
 */
namespace Peldevio.ApplicationFramework.Tools.Native
{
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Service;
    using Common.Tools;
    using Interfaces;

    public class NativeToolCF : ToolBase
    {
        #region Overridden

        /// <summary>
        /// Registers services with the cf service container.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The factory picks the implementation; this tool only names the interface it needs.
            var m_ServiceToRegister = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<INativeAPI>();
            this.RegisterService<INativeAPI>(m_ServiceToRegister);
        }

        #endregion
    }
}
