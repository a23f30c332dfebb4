using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorServiceTool
{
    /// <summary>
    /// The user-interface start in the integrator's service tool shell, which the service tool puts
    /// in place of the designer's own: the main window is shown and nothing more is started.
    /// </summary>
    public sealed class ServiceToolUiBootstrapperService : IUiBootstrapperService
    {
        public bool ShowMainWindow => true;

        public void StartUi()
        {
        }
    }
}
