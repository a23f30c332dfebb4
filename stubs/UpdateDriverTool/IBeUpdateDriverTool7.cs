// Stand-in for the COM interface of the native driver update tool (Peldevio.ApplicationFramework.Interop.UpdateDriverTool): the members the IDE calls.
using System;

namespace Peldevio.ApplicationFramework.Interop.UpdateDriverTool
{
    /// <summary>
    /// Updates the installed controller drivers from a file or from the internet, as configured by
    /// its properties (where to look, which categories and platforms).
    /// </summary>
    public interface IBeUpdateDriverTool7
    {
        string LocalMachineSoftwareKey { get; set; }
        string GEN2ConfigurationFile { get; set; }
        string ConfigurationFile { get; set; }
        string InstalledDriverConfigFolder { get; set; }
        int DownloadGEN2File { get; set; }
        int ShowOnlyBeppDrivers { get; set; }
        int AllowGEN2DriverDownload { get; set; }
        int SupportedPlatformsFlags { get; set; }
        int ApplicationFlags { get; set; }
        int EnableCertificateVerification { get; set; }
        int Is3x { get; set; }

        void AddSearchCategory(Guid category);
        void RemoveSearchCategory(Guid category);

        void UpdateDrivers();
        void UpdateDriversFromFile();
        void UpdateDriversFromInternet();
    }
}
