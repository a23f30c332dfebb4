/*
 * Tells whether an action view model supports the dialog launcher.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISupportOnActionViewModel
    {
        bool SupportsDialogLauncher { get; }
    }
}
