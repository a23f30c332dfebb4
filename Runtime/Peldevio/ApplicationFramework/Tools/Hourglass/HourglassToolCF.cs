using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Hourglass
{
    /// <summary>
    /// This class is used to represent the Hourglass tool for CF
    /// </summary>
    [PeldevioTool]
    public class HourglassToolCF : ToolBase
    {
        /// <summary>
        /// Service registration - keep the registration separated from the initialization, because the service registration is called before
        /// the initialization of any tool.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IHourglassService>(new HourglassService());
        }
    }
}
