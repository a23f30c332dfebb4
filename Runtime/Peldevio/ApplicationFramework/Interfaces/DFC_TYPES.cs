/*
 * Frame control kinds; 1 to 4 are plain numbers, not separate bits.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum DFC_TYPES
    {
        DFC_CAPTION = 1,
        DFC_MENU = 2,
        DFC_SCROLL = 3,
        DFC_BUTTON = 4,
    }
}
