/*
 * Declares the UI start call and whether the main window is shown.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IUiBootstrapperService
    {
        bool ShowMainWindow
        {
            get;
        }

        void StartUi();
    }
}
