/*
 * Shows or hides a mini toolbar, optionally together with a context menu.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IMiniToolbarService
    {
        void Show();
        void Hide();
        void ShowWithContextMenu();
    }
}
