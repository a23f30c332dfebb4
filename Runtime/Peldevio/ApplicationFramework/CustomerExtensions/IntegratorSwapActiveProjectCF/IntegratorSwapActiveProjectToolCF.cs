using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Tools;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSwapActiveProjectCF
{
    /// <summary>
    /// Registers the swap actions of this platform (the Windows service, or the simulation's).
    /// </summary>
    public class IntegratorSwapActiveProjectToolCF : ToolBase
    {
        public IntegratorSwapActiveProjectToolCF()
        {
            this.Name = "IntegratorSwapActiveProjectToolCF";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            var actions = this.GetService<IPlatformFactoryService>().Create<IIntegratorSwapActiveProjectActions>();

            if (actions != null)
            {
                this.RegisterService<IIntegratorSwapActiveProjectActions>(actions);
            }
        }
    }
}
