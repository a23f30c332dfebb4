/*
 * Turns keyboard input into screen editor commands, and reports whether a shortcut ran so the
 * caller can mark the key event handled. Each key press is routed by its exact modifier state to
 * one of three shortcut tables: plain keys select, move and delete, Ctrl keys edit and undo, and
 * Shift keys resize. The Ctrl table also keeps a two-step sequence in a private flag: Ctrl+E arms
 * it, and a following Ctrl+H or Ctrl+L hides or locks the selection.
 */
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Input
{
    public class KeyCommandInvoker : IKeyCommandInvoker
    {
        /// <summary>
        /// Receives every command this class triggers; the boolean each command returns is passed
        /// back as the shortcut's result.
        /// </summary>
        private readonly IScreenEditorCommands screenEditorCommands;

        /// <summary>
        /// Set only by Ctrl+E; Ctrl+H and Ctrl+L act only while it is set, and most other handled
        /// keys clear it.
        /// </summary>
        private bool shiftKeyDown;

        public KeyCommandInvoker(IScreenEditorCommands screenEditorCommands)
        {
            this.screenEditorCommands = screenEditorCommands;
            shiftKeyDown = false;
        }

        /// <summary>
        /// Compares the whole modifier state, not single flags, so Ctrl+Shift+Z matches neither the
        /// Shift nor the Ctrl branch.
        /// </summary>
        protected virtual bool KeyDown(Key key, ModifierKeys modifierKey)
        {
            if (modifierKey == ModifierKeys.Shift)
            {
                // A Shift shortcut cancels a pending Ctrl+E sequence before it runs.
                shiftKeyDown = false;
                return ShiftKeyShortcuts(key);
            }

            if (modifierKey == ModifierKeys.Control)
            {
                return CtrlKeyShortcuts(key);
            }

            // Any other combination, such as Ctrl+Shift or Alt, is ignored and leaves the Ctrl+E
            // flag as it was.
            if (modifierKey != ModifierKeys.None)
            {
                return false;
            }

            shiftKeyDown = false;
            return NoModifierKeyShortcuts(key);
        }

        protected virtual void KeyDown(KeyEventArgs e)
        {
            // Reads the current modifier state from the keyboard rather than from the event
            // arguments; a false result leaves the key for other handlers.
            e.Handled = KeyDown(e.Key, Keyboard.Modifiers);
        }

        private bool NoModifierKeyShortcuts(Key key)
        {
            switch (key)
            {
                case Key.Delete:
                    // Delete is attempted only when the commands report it can run; otherwise the
                    // key stays unhandled.
                    if (screenEditorCommands.CanExecuteDelete())
                    {
                        return screenEditorCommands.Delete();
                    }
                    return false;
                case Key.Tab:
                    // Plain Tab uses TabDirection.Up; Shift+Tab uses TabDirection.Down.
                    return screenEditorCommands.SelectNextElementInTabOrder(TabDirection.Up);

                case Key.Left:
                    return screenEditorCommands.MoveLeft();
                case Key.Up:
                    return screenEditorCommands.MoveUp();
                case Key.Right:
                    return screenEditorCommands.MoveRight();
                case Key.Down:
                    return screenEditorCommands.MoveDown();

                default:
                    return false;
            }
        }

        private bool CtrlKeyShortcuts(Key key)
        {
            switch (key)
            {
                case Key.A:
                    shiftKeyDown = false;
                    return screenEditorCommands.SelectAll();
                case Key.D:
                    shiftKeyDown = false;
                    return screenEditorCommands.ShowInfo();
                case Key.C:
                    shiftKeyDown = false;
                    return screenEditorCommands.Copy();
                case Key.E:
                    // Arms the sequence and consumes the key without running a command.
                    shiftKeyDown = true;
                    return true;
                case Key.H:
                    // Without a prior Ctrl+E, Ctrl+H returns false and does not touch the flag.
                    if (shiftKeyDown)
                    {
                        shiftKeyDown = false;
                        return screenEditorCommands.HideSelection();
                    }

                    return false;
                case Key.Z:
                    shiftKeyDown = false;
                    if (screenEditorCommands.CanExecuteUndo())
                    {
                        return screenEditorCommands.Undo();
                    }
                    return false;
                case Key.Y:
                    shiftKeyDown = false;
                    return screenEditorCommands.Redo();
                case Key.X:
                    shiftKeyDown = false;
                    if (screenEditorCommands.CanExecuteCut())
                    {
                        return screenEditorCommands.Cut();
                    }
                    return false;
                case Key.V:
                    shiftKeyDown = false;
                    if (screenEditorCommands.CanExecutePaste())
                    {
                        return screenEditorCommands.Paste();
                    }
                    return false;
                case Key.L:
                    if (shiftKeyDown)
                    {
                        shiftKeyDown = false;
                        return screenEditorCommands.LockSelection();
                    }

                    return false;

                default:
                    // Unlisted Ctrl keys keep the flag, so Ctrl+E, Ctrl+Q, Ctrl+L still locks.
                    return false;
            }
        }

        private bool ShiftKeyShortcuts(Key key)
        {
            // Shift+Left and Shift+Up shrink the selection's size, and Shift+Right and Shift+Down
            // grow it; other Shift keys fall through to false.
            if (key != Key.Tab)
            {
                switch (key)
                {
                    case Key.Left:
                        return screenEditorCommands.DecreaseWidth();
                    case Key.Up:
                        return screenEditorCommands.DecreaseHeight();
                    case Key.Right:
                        return screenEditorCommands.IncreaseWidth();
                    case Key.Down:
                        return screenEditorCommands.IncreaseHeight();
                }
            }
            else
            {
                return screenEditorCommands.SelectNextElementInTabOrder(
                    TabDirection.Down);
            }

            return false;
        }

        /// <summary>
        /// The explicit interface members forward to the protected virtual ones, so subclasses can
        /// override the handling without reimplementing the interface.
        /// </summary>
        bool IKeyCommandInvoker.KeyDown(Key key, ModifierKeys shift)
        {
            return KeyDown(key, shift);
        }

        void IKeyCommandInvoker.KeyDown(KeyEventArgs e)
        {
            KeyDown(e);
        }
    }
}
