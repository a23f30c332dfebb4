/*
 * In CE simulation mode, preloads every DLL in the bin folder under the startup path when the tool
 * initialises, keeps the module handles, and frees them when the tool stops. Outside simulation
 * mode, or when that folder is missing or holds no DLLs, Init loads nothing and leaves the handle
 * list null, which Stop checks. A failed load is logged with the file and error code, or with the
 * exception message, and the loop moves on to the next file. Native calls go through an INativeAPI
 * made by the platform factory.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI.PlatformFactory;
using log4net;
using System.Runtime.InteropServices;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Runtime
{
    public class SimulationTool : ToolBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SimulationTool));
        /// <summary>
        /// Each access asks the service container for the factory and creates a new INativeAPI.
        /// </summary>
        private INativeAPI Native
        {
            get
            {
                return ServiceContainerCF.GetService<IPlatformFactoryService>().Create<INativeAPI>();
            }
        }
        /// <summary>
        /// Handles of the DLLs Init loaded, in load order; null until Init finds at least one DLL.
        /// </summary>
        private System.Collections.Generic.List<IntPtr> m_dlls;

        /// <summary>
        /// The folder the simulated runtime starts from, with a closing separator: its bin folder holds the toolset's native DLLs.
        /// </summary>
        private static string ToolsetStartupPath
        {
            // Trimming and then appending gives exactly one closing separator, e.g. \App and \App\
            // both become \App\.
            get { return Common.Utilities.PeldevioApplication.StartupPath.TrimEnd('\\') + "\\"; }
        }

        protected override void Init()
        {
            base.Init();

            if (!Common.Utilities.PeldevioApplication.IsInCESimulationMode)
            {
                return;
            }

            // e.g. a startup path of \App gives \App\bin\.
            string path = string.Format("{0}bin\\", ToolsetStartupPath);
            if (!Directory.Exists(path)) //release tool set ==> no need to load anything
            {
                return;
            }

            string[] files = Directory.GetFiles(path, "*.dll");
            if (files.Length == 0)
            {
                return;
            }

            m_dlls = new System.Collections.Generic.List<IntPtr>();
            for (int i = 0; i < files.Length; i++)
            {
                string file = files[i];

                IntPtr handle = IntPtr.Zero;
                string message;
                try
                {
                    handle = Native.LoadLibrary(file);
                    if (handle != IntPtr.Zero)
                    {
                        // Only non-zero handles are kept, so Stop frees only libraries that
                        // loaded.
                        m_dlls.Add(handle);
                        continue;
                    }

                    int errorCode = Marshal.GetLastWin32Error();
                    message = string.Format("Failed to load {0} with error code:{1}", file, errorCode);

                }
                catch (Exception ex)
                {
                    message = ex.Message;
                }
            
                // Reached only after a failed load or an exception, because a success continues
                // the loop; both paths have set message.
                if (handle == IntPtr.Zero)
                {
                    Log.Error(message);
                }
            }
        }

        protected override void Stop()
        {
            base.Stop();
            // Stop before Init, or after an Init that found no DLLs, finds m_dlls null.
            if (m_dlls == null) return;

            foreach (IntPtr handle in m_dlls)
            {
                Native.FreeLibrary(handle);
            }
            // Clearing the list keeps a second Stop from freeing the same handles again.
            m_dlls.Clear();
        }
    }
}
