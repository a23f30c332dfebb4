using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Wraps the platform window behind a screen, so a screen works without knowing the concrete
    /// form.
    /// </summary>
    public interface IScreenAdapter
    {
        event KeyEventHandler KeyUp;
        event EventHandler Opened;
        event EventHandler Closed;
        /// <summary>
        /// Closing can be cancelled through CancelEventArgs before Closed is raised.
        /// </summary>
        event System.ComponentModel.CancelEventHandler Closing;

        [EditorBrowsable(EditorBrowsableState.Always)]
        void Show();
        void Show(Point position);
        void Show(int left, int top);

        void Close();
        void BackScreen();
        void ForwardScreen();
        void StartScreen();

        /// <summary>
        /// Represents the adapted object.
        /// Should be implemented explicitly.
        /// </summary>
        /// <remarks>
        /// This member is provided to make it possible for a type safe access on
        /// adapted object. Should be implemented explicitly.
        /// </remarks>
        object AdaptedObject { get; }
    }
}
