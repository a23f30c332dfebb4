using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces.KeyPanel
{
    /// <summary>
    /// A control that a key panel (a panel without touch) can select and edit with its keys.
    /// </summary>
    public interface IKeyPanelEditControl
    {
        bool IsEditable { get; }

        bool IsSelectable { get; }

        bool IsSelected { get; }

        /// <summary>
        /// Switches the control between edit and show mode; returns whether it is handled.
        /// </summary>
        bool Toggle();

        void Select();

        bool InEditMode { get; set; }

        bool EnsureEditControlExists();

        /// <summary>
        /// Returns true when the control handled the key.
        /// </summary>
        bool HandleKeyEvent(TerminalKeyEventArgs e);

        void KeyPanelCancelEdit();
    }
}
