using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.IdeStart
{
    /// <summary>
    /// The IDE's own user-interface start: the main window is shown; the welcome screen tool calls
    /// StartUi once the tools run, and the main window is already up by then.
    /// </summary>
    public sealed class UiBootstrapperService : IUiBootstrapperService
    {
        public bool ShowMainWindow => true;

        public void StartUi()
        {
        }
    }
}
