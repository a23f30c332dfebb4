using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Key input passed to the terminal; Command tells whether it is a key press or a focus change.
    /// </summary>
    public class TerminalKeyEventArgs : EventArgs
    {
        public enum KeyCommand
        {
            Key,
            KillFocus,
            SetFocus,
            /// <summary>
            /// A form became the active one and receives the keys from now on.
            /// </summary>
            NewActiveForm,
            /// <summary>
            /// The active form stopped receiving the keys.
            /// </summary>
            TerminateActiveForm,
            /// <summary>
            /// A plain key (the default command).
            /// </summary>
            Default = Key,
            KeyDown = Key,
            /// <summary>
            /// A plain key: no command of its own.
            /// </summary>
            None = Key,
        }

        /// <summary>
        /// KeyCode keeps its default value here; only Command, Handle and Handled are set.
        /// </summary>
        public TerminalKeyEventArgs()
        {
            Handled = false;
            Handle = IntPtr.Zero;
            Command = KeyCommand.Key;
        }
        public TerminalKeyEventArgs(Keys keyCode, IntPtr handle, KeyCommand command)
        {
            Handled = false;
            KeyCode = keyCode;
            Handle = handle;
            Command = command;
        }

        public KeyCommand Command { get; set; }

        public Keys KeyCode { get; set; }

        /// <summary>
        /// Starts false in both constructors; a handler sets it to stop further handling.
        /// </summary>
        public bool Handled { get; set; }

        public IntPtr Handle { get; set; }
    }
}
