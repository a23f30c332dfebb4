/*
 * SetWindowPos flags in a single [Flags] enum, with shorter alias names at the end.
 */
using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    // These are the NEW ones from winuser.h
    [Flags]
    public enum SetWindowPosFlags
    {
        SWP_FRAMECHANGED = 0x0020,  /* The frame changed: send WM_NCCALCSIZE */
        /// <summary>
        /// SWP_DRAWFRAME shares 0x0020 with SWP_FRAMECHANGED, so both names set the same bit.
        /// </summary>
        SWP_DRAWFRAME = 0x0020,
        SWP_HIDEWINDOW = 0x0080,
        SWP_SHOWWINDOW = 0x0040,
        SWP_NOREDRAW = 0x0008,
        SWP_NOACTIVATE = 0x0010,

        /// <summary>
        /// For example, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER = 0x0007 keeps the size, the
        /// position and the z-order.
        /// </summary>
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOZORDER = 0x0004,

        HWND_TOPMOST = -1,
        HWND_TOP = 0,
        NoSize = SWP_NOSIZE,
        NoMove = SWP_NOMOVE,
        NoZOrder = SWP_NOZORDER,
        FrameChanged = SWP_FRAMECHANGED,
        ShowWindow = SWP_SHOWWINDOW
    }
}
