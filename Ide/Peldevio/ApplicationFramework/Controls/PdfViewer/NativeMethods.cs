using System.Text;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Controls.PdfViewer
{
    /// <summary>
    /// P/Invoke declarations for the PDF viewer, kept internal so they stay within this assembly.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// CharSet.Auto binds the Unicode GetShortPathNameW on current Windows; SetLastError lets
        /// callers read Marshal.GetLastWin32Error after failure.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetShortPathName", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern uint GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string sPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder sb, uint length);

        /// <summary>
        /// Expands a path to its long form; returns the length written, or zero when the call fails.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetLongPathName", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern uint GetLongPathName([MarshalAs(UnmanagedType.LPTStr)] string sPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder sb, uint length);
    }
}
