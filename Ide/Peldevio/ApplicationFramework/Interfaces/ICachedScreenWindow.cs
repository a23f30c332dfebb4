/*
 * Lets callers trigger a window's open, close and action-opened steps.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ICachedScreenWindow
    {
        void InvokeOpen();
        void InvokeClose();
        void InvokeActionOpened();
    }
}
