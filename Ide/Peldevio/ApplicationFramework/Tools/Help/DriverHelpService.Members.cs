using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    /// <summary>
    /// The driver file list and the help locale check of the driver help service.
    /// </summary>
    internal sealed partial class DriverHelpService
    {
        /// <summary>
        /// The documentation address on the first trusted host, the driver's brand and the
        /// driver's zipped help file, as the download request joins them.
        /// </summary>
        private string[] GetDriverFilesList(IControllerProtocol driverConfig)
        {
            string driverZipFileName = System.IO.Path.GetFileNameWithoutExtension(GetDriverFileNameByLicenseLevel(driverConfig)) + ZipChmExtension;
            return new[] { "https://" + _trustedHosts[0] + "/", driverConfig.BrandName, driverZipFileName };
        }

        bool IDriverHelpService.IsValidHelpLocale(string localeID, string backupLocaleID)
        {
            return !string.IsNullOrEmpty(localeID) || !string.IsNullOrEmpty(backupLocaleID);
        }
    }
}
