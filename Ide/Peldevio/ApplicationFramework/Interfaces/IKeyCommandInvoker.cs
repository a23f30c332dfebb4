/*
 * Takes key presses either as a key plus modifiers, returning a bool, or as KeyEventArgs.
 */
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IKeyCommandInvoker
    {
        bool KeyDown(Key key, ModifierKeys modifierKey);
        void KeyDown(KeyEventArgs e);
    }
}
