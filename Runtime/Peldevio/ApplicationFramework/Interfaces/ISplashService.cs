/*
 * Adds and removes splash screen messages, optionally with high priority, and hides the splash
 * screen.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISplashService
    {
        void AddMessage(string message, bool highPriority = false);
        void RemoveMessage(string message);
        void Hide();
    }
}
