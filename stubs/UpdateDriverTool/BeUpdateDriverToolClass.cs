// Stand-in for the COM class of the native driver update tool (Peldevio.ApplicationFramework.Interop.UpdateDriverTool): no driver downloads or installer here.
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interop.UpdateDriverTool
{
    /// <summary>
    /// Holds the update configuration. There is no driver catalogue to download from and no driver
    /// installer in this build, so an update finds nothing to install and leaves the installed
    /// drivers as they are.
    /// </summary>
    public class BeUpdateDriverToolClass : IBeUpdateDriverTool7
    {
        private readonly List<Guid> searchCategories = new List<Guid>();

        public string LocalMachineSoftwareKey { get; set; }
        public string GEN2ConfigurationFile { get; set; }
        public string ConfigurationFile { get; set; }
        public string InstalledDriverConfigFolder { get; set; }
        public int DownloadGEN2File { get; set; }
        public int ShowOnlyBeppDrivers { get; set; }
        public int AllowGEN2DriverDownload { get; set; }
        public int SupportedPlatformsFlags { get; set; }
        public int ApplicationFlags { get; set; }
        public int EnableCertificateVerification { get; set; }
        public int Is3x { get; set; }

        public void AddSearchCategory(Guid category)
        {
            if (!searchCategories.Contains(category))
            {
                searchCategories.Add(category);
            }
        }

        public void RemoveSearchCategory(Guid category)
        {
            searchCategories.Remove(category);
        }

        public void UpdateDrivers()
        {
        }

        public void UpdateDriversFromFile()
        {
        }

        public void UpdateDriversFromInternet()
        {
        }
    }
}
