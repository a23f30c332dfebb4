/*
 * Declares coredll.dll P/Invoke imports for heap compaction, opening files, device I/O control and
 * the tick count, plus an enum of integer flag values. Every import sets SetLastError, so
 * Marshal.GetLastWin32Error returns the call's error code right after it.
 */
using System;
using System.Runtime.InteropServices;

using System.Security.Permissions;
using System.Diagnostics.CodeAnalysis;

internal static class NativeMethods
{
    /// <summary>
    /// Several names share a value (None and Unset are 0, ShareWrite and Two are 2), which C# enums
    /// allow.
    /// </summary>
    public enum FileFlags : int
    {
        None = 0,
        ShareWrite = 2,
        Flag35 = 35,
        Unset = 0,
        /// <summary>
        /// The high bit exceeds int.MaxValue, so unchecked reinterprets the value as a negative
        /// int.
        /// </summary>
        GenericRead = unchecked((int) 0x80000000),
        GenericWrite = unchecked((int) 0x40000000),
        OpenExisting = 3,
        InvalidHandle = -1,
        ShareRead = 1,
        Two = 2,
    }

	[SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule"), SuppressMessage("Microsoft.Interoperability", "CA1414:MarkBooleanPInvokeArgumentsWithMarshalAs")]
	[DllImport("coredll.dll", SetLastError = true)]
	internal static extern bool CompactAllHeaps();
	[SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
    [DllImport("coredll.dll", SetLastError = true, CharSet = CharSet.Unicode)]
	internal static extern IntPtr CreateFile(string file, uint accessMode, uint shareMode, uint security, uint creationDisposition, uint attributesAndFlags, int template);

    /// <summary>
    /// Output comes back through a single long passed by reference, an eight-byte buffer.
    /// </summary>
    [DllImport("coredll.dll", SetLastError = true)]
    [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule"),
	SuppressMessage("Microsoft.Interoperability", "CA1414:MarkBooleanPInvokeArgumentsWithMarshalAs")]
    internal static extern bool DeviceIoControl(IntPtr hDevice, uint dwIoControlCode, IntPtr lpInBuf, int nInBufSize, ref long lpOutBuf, int nOutBufSize, ref int lpBytesReturned, IntPtr lpOverlapped);

    [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule")]
	[DllImport("coredll.dll", SetLastError = true)]
	internal static extern int GetTickCount();
}
