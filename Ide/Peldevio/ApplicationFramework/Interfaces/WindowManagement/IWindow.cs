/*
 * Declares a window that can be shown, hidden, closed and unloaded, with a title, state flags, and
 * open, close, activate and deactivate events.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces.WindowManagement
{
    /// <summary>
    /// Delegate type for a parameterless callback that returns a WPF FrameworkElement.
    /// </summary>
    public delegate FrameworkElement CreateControlCallback();

    public interface IWindow
    {
        #region Methods

        void Show();
        void Hide();
        void Close();

        #endregion

        #region Properties

        string Title { get; set; }
        bool IsActiveWindow { get; }
        bool IsCreated { get; }

        #endregion
        #region Events

        event System.EventHandler Opened;

        event System.EventHandler Closed;

        event System.EventHandler Activated;

        event System.EventHandler Deactivated;
        #endregion

        bool Visible { get; }
        bool Enabled { get; set; }

        void Unload();
    }
}
