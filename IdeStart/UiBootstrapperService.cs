using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.IdeStart
{
    /// <summary>
    /// The IDE's own user-interface start: the main window is shown; the welcome screen tool calls
    /// StartUi once the tools run (its caller names this service the welcome screen's provider), and
    /// StartUi shows the welcome screen, which nothing else shows when the IDE starts.
    /// </summary>
    public sealed class UiBootstrapperService : IUiBootstrapperService
    {
        public bool ShowMainWindow => true;

        public void StartUi()
        {
            ServiceContainerCF.GetService<IWelcomeScreenService>().ShowWelcomeScreen();
        }
    }
}
