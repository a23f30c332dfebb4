using System;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>
        /// The driver category (brand) the drivers are looked up for.
        /// </summary>
        public string DriverCategory { get; set; }

        /// <summary>
        /// The highest version among the installed drivers, or an empty string when none is
        /// installed. The drivers registered in this process all belong to the one category.
        /// </summary>
        public string GetLatestGenericDriverEngineVersion()
        {
            return GetDrivers()
                .Select(driver => driver.Version)
                .Where(version => Version.TryParse(version, out _))
                .OrderByDescending(version => Version.Parse(version))
                .FirstOrDefault() ?? string.Empty;
        }
    }
}
