using System.Collections.Generic;

namespace OPCDriverManager
{
    /// <summary>
    /// The controller drivers installed on this computer. The native driver catalogue is not part
    /// of this build: the drivers are the ones registered in this process.
    /// </summary>
    public class DriverManager
    {
        private static readonly List<DriverInfo> InstalledDrivers = new List<DriverInfo>();

        public static void Register(DriverInfo driverInfo)
        {
            lock (InstalledDrivers) InstalledDrivers.Add(driverInfo);
        }

        public DriverInfo[] GetDrivers()
        {
            lock (InstalledDrivers) return InstalledDrivers.ToArray();
        }
    }
}
