/*
 * Imports the Windows shell comparison that orders digit runs numerically, so "item2" sorts before
 * "item10".
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Returns a negative, zero or positive result, like other string comparers.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "StrCmpLogicalW", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
