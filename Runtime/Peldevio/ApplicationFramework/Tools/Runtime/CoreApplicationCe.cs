/*
 * Supplies application information on Windows CE. The startup folder and the executable name come
 * from the host process's module path, read through the native GetModuleFileName call. Simulation
 * mode is read from the shared application utilities, and the brand id and name are fixed values.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Core.Api.Application;

namespace Peldevio.ApplicationFramework.Tools.Runtime
{
    /// <summary>
    ///     Collects application related information for CE.
    /// </summary>
    public class CoreApplicationCe : ICoreApplication
    {
        #region Public properties

        public string StartupPath
        {
            // hostAssembly caches nothing, so each read calls the native API and loads the
            // assembly again.
            get { return Path.GetDirectoryName(hostAssembly.Location); }
        }

        public string HostingApplication
        {
            // Appends .exe to the assembly's simple name, e.g. an assembly named Host gives
            // Host.exe.
            get { return hostAssembly.GetName().Name + ".exe"; }
        }

        public bool IsInSimulationMode
        {
            get { return Common.Utilities.PeldevioApplication.IsInCESimulationMode; }
        }

        public int BrandId
        {
            get { return (int)Peldevio.ApplicationFramework.Common.Runtime.ProductBrand.ZalveLio_WebStudio; }
        }

        public string BrandName
        {
            get { return @"ZalveLio Web Studio CE"; }
        }

        #endregion

        #region Private functions

        private static Assembly hostAssembly
        {
            get
            {
                const int maxPathCharacters = 255;

                int c = 0; // Length of read path name without the terminatorString
                // Room for 255 characters plus a terminator, each Marshal.SystemDefaultCharSize
                // bytes wide, e.g. 512 bytes when that size is 2.
                var p = new byte[(maxPathCharacters + 1) * Marshal.SystemDefaultCharSize];
                
                // A zero module handle asks for the current process's executable; the result is
                // the count of characters copied, 0 on failure.
                c = GetModuleFileName(IntPtr.Zero, p, maxPathCharacters);
                if (c <= 0)
                {
                    return null;
                }
                
                if (c > maxPathCharacters)
                {
                    throw new PathTooLongException("Assembly name is longer than MAX_PATH characters.");
                }
                else
                {
                    // Decodes only the c characters written, without the terminator, and loads the
                    // assembly from that path.
                    return Assembly.LoadFrom(Encoding.Unicode.GetString(p, 0, c * Marshal.SystemDefaultCharSize));
                }
            }
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why the call failed.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint="GetModuleFileName", SetLastError=true)]
        private static extern int GetModuleFileName(IntPtr hModule, byte[] lpFilename, int nSize);

        #endregion
    }

}
