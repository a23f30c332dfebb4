/*
 * Loads a native module when constructed, keeps its handle, and uses it to look up exports and to
 * register or unregister the module through a native API service that is resolved lazily and then
 * cached. Close frees the handle and is reached through Dispose or, failing that, the finalizer.
 * Static helpers flush registry root keys, but only on Windows CE, through a coredll import.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class COMHelper : IDisposable
    {
        #region const
        /// <summary>
        /// These are the predefined root key handles that FlushKey passes to RegFlushKey.
        /// </summary>
        private const uint HKEY_CLASSES_ROOT = 0x80000000;
        private const uint HKEY_CURRENT_USER = 0x80000001;    // Note that this is a constant in the .NET Framework but not in CE
        private const uint HKEY_LOCAL_MACHINE = 0x80000002;    // Note that this is a constant in the .NET Framework but not in CE
        private const uint HKEY_USERS = 0x80000003;

        #endregion 
        private const string DllRegisterServer = "DllRegisterServer";
        private const string DllUnregisterServer = "DllUnregisterServer";
        
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(COMHelper));

        /// <summary>
        /// Holds IntPtr.Zero when the load failed or after Close, which makes IsMethodPresent and
        /// SelfRegister(bool) return false.
        /// </summary>
        private IntPtr moduleHandle;
        private readonly string filePath;

        private Peldevio.ApplicationFramework.Interfaces.INativeAPI nativeApi;

        /// <summary>
        /// The module is loaded at once, and filePath is kept for the RegisterDll call and the
        /// error log.
        /// </summary>
        public COMHelper(string filePath)
        {
            moduleHandle = LoadLibrary(filePath);
            this.filePath = filePath;
        }

        /// <summary>
        /// Frees the module when the object was never disposed.
        /// </summary>
        ~COMHelper()
        {
            Close();
        }

        /// <summary>
        /// Resolved from the service container on first use and cached after that, so the
        /// constructor's LoadLibrary call is the first to fetch it.
        /// </summary>
        private Peldevio.ApplicationFramework.Interfaces.INativeAPI NativeApi
        {
            get
            {
                if (nativeApi == null)
                {
                    nativeApi = Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.INativeAPI>();
                }
                return nativeApi;
            }
        }

        /// <summary>
        /// Zeroing the handle after freeing it makes repeated calls harmless.
        /// </summary>
        public void Close()
        {
            if (moduleHandle != IntPtr.Zero)
            {
                FreeLibrary(moduleHandle);
            }
            moduleHandle = IntPtr.Zero;
        }

        private void FreeLibrary(IntPtr moduleHandle)
        {
            NativeApi.FreeLibrary(moduleHandle);
        }

        /// <summary>
        /// Loads a separate library by the given name and frees it straight away, because only
        /// whether the load succeeds matters.
        /// </summary>
        private bool HasSelfRegistration()
        {
            IntPtr handle = LoadLibrary(global::cf.bwt("?b\u007f}\u0080BMGv\u0007{y\u0003\u0005u\u0007x}@}xp\b|p[p|t&!&9uV~{J~v{k{a", 9));

            if (handle != IntPtr.Zero)
            {
                FreeLibrary(handle);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Attempts to self-register the COM DLL using RegisterDll (User). 
        /// Pre-checks if the dll even has a self-register method.
        /// </summary>
        /// <returns>True if self-registration completed, or is not needed; otherwise false</returns>
        public bool SelfRegister()
        {
            // If that probe library cannot be loaded, registration is skipped and treated as
            // success.
            if (!HasSelfRegistration())
                return true;

            return SelfRegister(true);
        }

        /// <summary>
        /// Attempts to self-unregister the COM DLL using RegisterDll (User).
        /// Does not check if self-unregistration is availeble (see SelfRegister)
        /// </summary>
        public void SelfUnregister()
        {
            SelfRegister(false);
        }

        /// <summary>
        /// Answers whether the module loaded in the constructor exports the named entry point, and
        /// returns false if the load failed.
        /// </summary>
        public bool ShouldSelfRegister()
        {
            return IsMethodPresent(global::cf.bwt("//&*+3", 51));
        }

        private bool IsMethodPresent(string methodName)
        {
            if (moduleHandle == IntPtr.Zero) return false;

            return GetProcAddress(moduleHandle, methodName) != IntPtr.Zero;
        }

        private IntPtr GetProcAddress(IntPtr moduleHandle, string methodName)
        {
            return NativeApi.GetProcAddress(moduleHandle, methodName);
        }

        private IntPtr LoadLibrary(string filePath)
        {
            return NativeApi.LoadLibrary(filePath);
        }

        #region Registry Methods

        public static void FlushRegistryCurrentUser()
        {
            FlushKey(HKEY_CURRENT_USER);
        }

        /// <summary>
        /// Does nothing on platforms other than Windows CE, and the RegFlushKey result is ignored.
        /// </summary>
        private static void FlushKey(uint key)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                NativeMethodsCE.RegFlushKey(key);
            }
        }

        public static void FlushRegistry()// For CE
        {
            FlushKey(HKEY_CLASSES_ROOT);
            FlushKey(HKEY_CURRENT_USER);
            FlushKey(HKEY_LOCAL_MACHINE);
            FlushKey(HKEY_USERS);
        }


        /// <summary>
        /// Passing true registers the module and false unregisters it. The method returns false
        /// only when the module never loaded; a nonzero RegisterDll result is logged with the file
        /// name and the code, yet true is still returned.
        /// </summary>
        private bool SelfRegister(bool register)
        {
            if (moduleHandle == IntPtr.Zero)
            {
                return false;
            }

            int result = NativeApi.RegisterDll(register, filePath);
            
            if (result != 0)
            {
                log.Error(string.Format(global::cf.bwt("\u0010\u0007\u0015\r\r\u0010RJ|r\u0010\u0018i{u\u0003\u0002\u0015t\u0001uu\u001f$$!jSxmyn}%%\u0006\u000bre\f", 90), Path.GetFileName(filePath), result));
            }

            return true;
        }

        #endregion
        #region IDisposable メンバ

        /// <summary>
        /// Because this is an explicit implementation, callers need an IDisposable reference or a
        /// using block. SuppressFinalize comes after Close so the finalizer does not run again.
        /// </summary>
        void IDisposable.Dispose()
        {
            Close();

            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Coredll exists only on Windows CE, so this import is called only behind FlushKey's
        /// platform check.
        /// </summary>
        private class NativeMethodsCE
        {
            [DllImport("Coredll", EntryPoint = "RegFlushKey")]
            public extern static int RegFlushKey(uint key);
        }
    }
}
