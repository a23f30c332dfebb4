using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Tools.Cabinet
{
    /// <summary>
    /// The crypt32.dll call AuthenticodeTools reads a cabinet file's signature with.
    /// </summary>
    internal static class WinCrypt
    {
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CryptQueryObject(int dwObjectType, IntPtr pvObject, int dwExpectedContentTypeFlags, int dwExpectedFormatTypeFlags,
            int dwFlags, out int pdwMsgAndCertEncodingType, out int pdwContentType, out int pdwFormatType,
            ref IntPtr phCertStore, ref IntPtr phMsg, ref IntPtr ppvContext);
    }
}
