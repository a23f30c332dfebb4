/*
 * Gathers Win32 file and device constants into one flags enum; several members share the value
 * zero.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    [Flags]
    public enum CREATEFILE
    {
        METHOD_BUFFERED = 0x0,
       
        FILE_WRITE_ACCESS = 0x0002,
        
        FILE_DEVICE_VIDEO = 0x00000023,

        FILE_ANY_ACCESS = 0x0,

        /// <summary>
        /// unchecked is needed because 0x80000000 exceeds int.MaxValue, so the member holds a
        /// negative int.
        /// </summary>
        GENERIC_READ = unchecked((int)0x80000000),

        GENERIC_WRITE = unchecked((int)0x40000000),
        
        OPEN_EXISTING = 0x00000003,

        INVALID_HANDLE_VALUE = unchecked((int)(-1)),

        FILE_SHARE_READ = 0x00000001,

        FILE_SHARE_WRITE = 0x00000002
    }
}
