/*
 * Checks a file's Authenticode signature through the Windows WinVerifyTrust API, and also holds a
 * private helper that queries a file's signature objects through CryptQueryObject. IsTrusted
 * builds a file-info block for the path and wraps it in a trust-data block. It then copies that
 * block and the action GUID into unmanaged memory and passes both pointers to WinVerifyTrust.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Cabinet
{
    public static class AuthenticodeTools
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(AuthenticodeTools));

        // Verify if a file is trusted by using authenticode signing
        public static bool IsTrusted(string fileName)
        {
            Guid action = new Guid(dgk.aair(54461));
            uint ret;

            // WinVerifyTrust is called inside this using block, so the file-info object the trust
            // data was built from is not yet disposed.
            using (WinTrust.WINTRUST_FILE_INFO info = new WinTrust.WINTRUST_FILE_INFO(fileName, Guid.Empty))
            {
                WinTrust.WINTRUST_DATA data = new WinTrust.WINTRUST_DATA(info);
                IntPtr pGuid = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                IntPtr pData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrust.WINTRUST_DATA)));
                Marshal.StructureToPtr(action, pGuid, dgn.aaiv(1) != 0);
                Marshal.StructureToPtr(data, pData, dgn.aaiv(1) != 0);

                ret = WinTrust.WinVerifyTrust(IntPtr.Zero, pGuid, pData);
            }

            // Only this one return code counts as trusted; any other status from WinVerifyTrust
            // yields false.
            return ret == dgn.aaiv(0);
        }

        // Helper function to obtain a handle to a cab signature.
        private static void GetCabSignature(String fileName, ref IntPtr store, ref IntPtr msg, ref IntPtr context)
        {
            int iEncoding, iContentType, iFormatType;


            if (!WinCrypt.CryptQueryObject(dgn.aaiv(1), Marshal.StringToHGlobalUni(fileName), dgn.aaiv(213), dgn.aaiv(108),
                                          dgn.aaiv(0), out iEncoding, out iContentType, out iFormatType, ref store, ref msg, ref context))
            {
                // A false result from CryptQueryObject becomes a Win32Exception with the last
                // Win32 error code, instead of leaving the ref handles unset.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }
    }
}
