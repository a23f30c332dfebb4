/*
 * Win32 LocalAlloc flags; because the enum is marked [Flags], its values combine bitwise.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum LOCALMEMORYFLAGS
    {
        LMEM_FIXED = 0x0000,
        LMEM_MOVEABLE = 0x0002,
        LMEM_ZEROINIT = 0x0040,
        /// <summary>
        /// LPTR = 0x0000 | 0x0040 = 0x0040, so it equals LMEM_ZEROINIT alone.
        /// </summary>
        LPTR = (LMEM_FIXED | LMEM_ZEROINIT)
    }
}
