/*
 * Builds folder paths and registry key paths from company and product names supplied by a lazily
 * resolved brand service, and reads the install location from the local-machine registry. Every
 * path property rebuilds its string on each access; only the service reference is cached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using System.IO;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class PeldevioApplicationDT
    {
        public const string ProgramLocationRegistry = "ProgramLocation";
        public const string InstallRegistrySubKey = "Install";
        private const int MAX_PATH = 260;

        /// <summary>
        /// Resolves the service from the container on first use and stores it in m_BrandService, so
        /// later reads reuse that reference.
        /// </summary>
        private static IBrandServiceIde BrandService => m_BrandService ??= ServiceContainerCF.GetService<IBrandServiceIde>();

        private static IBrandServiceIde m_BrandService;

        private static string CommonProductFolder => BrandService.CompanyName + "\\" + BrandService.ProductFolderName;

        [DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        public static string GetSpecialFolder(int eSpecialFolder)
        {
            // The buffer is sized to MAX_PATH so the native call has room to write the folder
            // path.
            var path = new StringBuilder(MAX_PATH);
            // Any exception from the native call is swallowed, and the method then returns an
            // empty string.
            try
            {
                SHGetSpecialFolderPath(IntPtr.Zero, path, eSpecialFolder, false);
                return path.ToString();
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        public static string PeldevioApplicationCommonDocuments => Path.Combine(CommonDocuments, CommonProductFolder);

        /// <summary>
        /// If GetSpecialFolder returns an empty string, Path.Combine in
        /// PeldevioApplicationCommonDocuments returns the product folder alone, as a relative path.
        /// </summary>
        public static string CommonDocuments => GetSpecialFolder(46);

        public static string ApplicationInstallRegistryKeyPath => GetInstallRegistryKeyPath(ApplicationRegistryKeyPath);

        /// <summary>
        /// For example, "SOFTWARE\A\F" becomes "SOFTWARE\A\F\Install".
        /// </summary>
        public static string GetInstallRegistryKeyPath(string path) => path + "\\" + InstallRegistrySubKey;

        public static string PreviousVersionRegistryKeyPath => ApplicationRegistryKeyPath + "\\" + "PreviousValue";

        public static string ApplicationInstallFolderPath => ReadRegistrySubKeyString(ApplicationInstallRegistryKeyPath, ProgramLocationRegistry);

        public static string ApplicationRegistryKeyPath => "SOFTWARE\\" + BrandService.CompanyName + "\\" + BrandService.ProductFamilyName;
        
        /// <summary>
        /// Produces one key path per previous family name, in the order the service lists them.
        /// </summary>
        public static string[] PreviousApplicationRegistryKeyPaths => BrandService.PreviousProductFamilyNames.Select(a => "SOFTWARE\\" + BrandService.CompanyName + "\\" + a).ToArray();

        public static bool AutoImportPreviousSettings => BrandService.AutoImportPreviousSettings;

        public static bool IsInVisualStudioDesignTime
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        private static string ReadRegistrySubKeyString(string key, string valueName)
        {
            // A missing key yields an empty string, but an existing key without the value, or with
            // a non-string value, yields null through the as cast.
            using (var regKey = Registry.LocalMachine.OpenSubKey(key))
            {
                if (regKey != null)
                {
                    return regKey.GetValue(valueName) as string;
                }
            }

            return string.Empty;
        }
    }
}
