/*
 * Defines a basic window that can be shown, hidden, closed and unloaded, reports its active,
 * created and visible state, and raises events as it opens, closes, activates and deactivates.
 */
using System;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines a basic graphical window.
    /// </summary>
    public interface IWindow
    {
        void Show();
        void Hide();
        void Close();

        string Title { get; set; }
        bool IsActiveWindow { get; }
        bool IsCreated { get; }
        event EventHandler Opened;
        event EventHandler Closed;
        event EventHandler Activated;
        event EventHandler Deactivated;

        bool Visible { get; }
        bool Enabled { get; set; }

        void Unload();


    }
}
