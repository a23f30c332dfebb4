using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The icon of the alarm indicator; <see cref="DarkTheme"/> is added to an icon.
    /// </summary>
    [Flags]
    public enum AlarmIconType
    {
        /// <summary>No icon chosen</summary>
        None = 0,
        /// <summary>The warning icon</summary>
        BottomWarning = 1,
        /// <summary>Drawn for a dark theme</summary>
        DarkTheme = 0x100
    }
}
