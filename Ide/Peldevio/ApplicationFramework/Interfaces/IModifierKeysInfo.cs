using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This service provides information about the <see cref="ModifierKeys"/> that are currently pressed.
    /// </summary>
    public interface IModifierKeysInfo
    {
        /// <summary>
        /// True while the matching key is pressed.
        /// </summary>
        bool AltKeyDown { get; }
        bool CtrlKeyDown { get; }
        bool ShiftKeyDown { get; }
        /// <summary>
        /// True when none of the three modifier keys is pressed.
        /// </summary>
        bool IsNoModifierKeyDown { get; }
    }
}
