/*
 * A sequential Unicode struct for marshalling volume information; field order sets the native
 * layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Struct for WM_DEVICECHANGE message handler
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CE_VOLUME_INFO
    {
        public UInt32 cbSize;
        public UInt32 dwAttributes;
        public UInt32 dwFlags;
        public UInt32 dwBlockSize;
        /// <summary>
        /// Each ByValTStr name is an inline buffer of 32 characters, so the struct keeps a fixed
        /// size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String szStoreName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String szPartitionName;
    }
}
