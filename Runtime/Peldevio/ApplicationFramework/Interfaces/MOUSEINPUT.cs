/*
 * Mouse input fields in the order of the Win32 MOUSEINPUT structure, for SendInput: movement,
 * wheel data, flags, time and extra info.
 */
using System;


namespace Peldevio.ApplicationFramework.Interfaces
{
    public struct MOUSEINPUT
    {
        public int dx;
        public int dy;
        public uint mouseData;
        public uint dwFlags;
        public uint time;
        public IntPtr dwExtraInfo;
    }
}
