using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.UpdateManager
{
    /// <summary>
    /// The update manager tool: it holds the software update service (the About box and the update
    /// command ask it); the controller manager and the registration are set up after it.
    /// </summary>
    [PeldevioTool]
    public class UpdateManager : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService<IUpdateService>(new UpdateService());
        }
    }
}
