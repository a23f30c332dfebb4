/*
 * Keyboard input fields in the order of the Win32 KEYBDINPUT structure, as used with SendInput.
 */
using System;


namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct KEYBDINPUT
    {
        public ushort wVk;
        public ushort wScan;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
}
