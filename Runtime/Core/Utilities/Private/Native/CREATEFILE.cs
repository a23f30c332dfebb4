namespace Core.Utilities.Private.Native {
    using System;
    using System.Diagnostics.CodeAnalysis;

    internal static class NativeMethods {
        public enum CREATEFILE {
            /// <summary>METHOD_BUFFERED</summary>
            METHOD_BUFFERED = 0,

            /// <summary>FILE_WRITE_ACCESS</summary>
            FILE_WRITE_ACCESS = 0x0002,

            /// <summary>FILE_DEVICE_VIDEO</summary>
            FILE_DEVICE_VIDEO = 0x00000023,

            /// <summary>FILE_ANY_ACCESS</summary>
            FILE_ANY_ACCESS = 0,

            /// <summary>GENERIC_READ</summary>
            GENERIC_READ = unchecked((int)0x80000000),

            /// <summary>GENERIC_WRITE</summary>
            GENERIC_WRITE = 0x40000000,

            /// <summary>OPEN_EXISTING</summary>
            OPEN_EXISTING = 3,

            /// <summary>INVALID_HANDLE_VALUE</summary>
            INVALID_HANDLE_VALUE = -1,

            /// <summary>FILE_SHARE_READ</summary>
            FILE_SHARE_READ = 0x00000001,

            /// <summary>FILE_SHARE_WRITE</summary>
            FILE_SHARE_WRITE = 0x00000002
        }

        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true,
            CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
        internal static extern IntPtr CreateFile(string p0, uint p1, uint p2, uint p3,
            uint p4, uint p5, int p6);

        /// <summary>
        /// Send control code to specified device driver.
        /// </summary>
        /// <param name="p0">Handle to device obtained by a call to the CreateFile function</param>
        /// <param name="p1">Device I/O control code.</param>
        /// <param name="p2">Pointer to the input buffer containing data to be passed to the device.</param>
        /// <param name="p3">Size, in bytes, of the buffer pointed to by p2.</param>
        /// <param name="p4">Pointer to the output buffer into which the data returned by the device is stored.</param>
        /// <param name="p5">Size, in bytes, of the buffer pointed to by p4.</param>
        /// <param name="p6">Pointer to a variable that received the size of the data stored into the buffer pointed to by p4.</param>
        /// <param name="p7">Currently not supported.</param>
        /// <returns>Bool</returns>
        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true)]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
        [SuppressMessage("Microsoft.Interoperability", "CA1414:MarkBooleanPInvokeArgumentsWithMarshalAs")]
        internal static extern bool DeviceIoControl(IntPtr p0, uint p1, IntPtr p2, int p3, ref long p4, int p5, 
            ref int p6, IntPtr p7);

        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true)]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
        [SuppressMessage("Microsoft.Interoperability", "CA1414:MarkBooleanPInvokeArgumentsWithMarshalAs")]
        internal static extern bool CompactAllHeaps();

        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true)]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
        internal static extern int GetTickCount();
    }
}
