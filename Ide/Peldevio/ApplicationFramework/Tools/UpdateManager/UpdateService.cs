using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.About;
using StoreSoftwareManagerLibrary;

namespace Peldevio.ApplicationFramework.Tools.UpdateManager
{
    /// <summary>
    /// The IDE's software update: the software store's entry for the brand (as the About box asks the
    /// store) is the latest version; when it is newer than the running one, its installer can be
    /// downloaded.
    /// </summary>
    internal sealed class UpdateService : IUpdateService
    {
        private readonly IStoreSoftwareManager storeSoftwareManager;
        private readonly ILazy<IBrandServiceIde> brandService;
        private StoreSoftwareInfo latestVersionInformation;
        private bool isLatestVersionRead;

        public UpdateService()
            : this(new StoreSoftwareManager(AboutViewModel.CreateClientInfo(), false), ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
        {
        }

        public UpdateService(IStoreSoftwareManager storeSoftwareManager, ILazy<IBrandServiceIde> brandService)
        {
            this.storeSoftwareManager = storeSoftwareManager;
            this.brandService = brandService;
        }

        public event CancelEventHandler DownloadingNewerVersion;

        public bool IsUpdateSupported => true;

        public bool NewerVersionExists => LatestVersionInformation != null && LatestVersionInformation.Version > InstalledVersion;

        /// <summary>
        /// Read from the store once; null while the store knows no entry for the brand.
        /// </summary>
        public StoreSoftwareInfo LatestVersionInformation
        {
            get
            {
                if (!isLatestVersionRead)
                {
                    isLatestVersionRead = true;
                    string brandId = brandService.Value.BrandId;
                    latestVersionInformation = string.IsNullOrEmpty(brandId) ? null : storeSoftwareManager.GetSoftwareInformationAsync(brandId, InstalledVersion).Result;
                }

                return latestVersionInformation;
            }
        }

        /// <summary>
        /// Downloads the newer version's installer into the temporary folder; false when there is no
        /// newer version, a handler cancels or the download fails.
        /// </summary>
        public bool GetLatestVersion()
        {
            if (!NewerVersionExists || LatestVersionInformation.ContentDownloadUri == null)
            {
                return false;
            }

            var downloading = new CancelEventArgs();
            DownloadingNewerVersion?.Invoke(this, downloading);
            if (downloading.Cancel)
            {
                return false;
            }

            try
            {
                Uri installer = LatestVersionInformation.ContentDownloadUri;
                using (var client = new WebClient())
                {
                    client.DownloadFile(installer, Path.Combine(Path.GetTempPath(), Path.GetFileName(installer.LocalPath)));
                }

                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        private static Version InstalledVersion => AboutViewModel.GetExecutingAssemblyVersion();
    }
}
