// Stand-in for the panel hardware API on a desktop PC: no brand, no watchdog; the runtime version is the program's own.
using System;
using System.Reflection;

namespace BeHwApiProvider
{
    internal class DesktopBeHwApi : IBeHwApi
    {
        public string BrandTypeName
        {
            get { return string.Empty; }
        }

        public string RTVersion
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? typeof(DesktopBeHwApi).Assembly;
                return assembly.GetName().Version.ToString();
            }
        }

        /// <summary>A PC has no watchdog that restarts it.</summary>
        public void MonitorProjectStartup(bool start, int timeout)
        {
        }
    }
}
