using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Flags of a synthesised mouse input (the native MOUSEEVENTF values).
    /// </summary>
    [Flags]
    public enum INPUT_FLAGS : uint
    {
        MOUSEEVENTF_LEFTDOWN = 0x0002
    }
}
