using System;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DriverThirdPartyLicense
{
    /// <summary>
    /// Keeps the drivers' licence files beside the runtime, in DriverLicenses\&lt;driver name&gt;\&lt;driver name&gt;.lic.
    /// </summary>
    public sealed class DriverLicensePathServiceCF : IDriverLicensePathServiceCF
    {
        private const string LicenseDirectoryName = "DriverLicenses";
        private const string LicenseFileExtension = ".lic";

        public string GenerateLicenseDirectoryPath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LicenseDirectoryName);
        }

        public string GeneratePathSafeDriverName(IDataSourceContainer dataSource)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string((dataSource.Driver ?? string.Empty).Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }

        public string GenerateThirdPartyLicenseExistingFileName(IDataSourceContainer dataSource)
        {
            return GeneratePathSafeDriverName(dataSource) + LicenseFileExtension;
        }

        public string GenerateFullLicensePath(IDataSourceContainer dataSource)
        {
            return Path.Combine(GenerateLicenseDirectoryPath(), GeneratePathSafeDriverName(dataSource), GenerateThirdPartyLicenseExistingFileName(dataSource));
        }
    }
}
