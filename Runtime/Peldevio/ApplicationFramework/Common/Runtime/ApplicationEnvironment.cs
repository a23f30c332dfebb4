using System;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// The folders the running project keeps its data in.
    /// </summary>
    public class ApplicationEnvironment
    {
        private const string ProductFolderName = "Peldevio";
        private const string PackagesFolderName = "OS3Packages";

        /// <summary>
        /// The file storage folder of the project: in development the folder of the executable, where the
        /// project's files are; otherwise a folder of the project (by its GUID) in the machine's common
        /// application data, where <see cref="GlobalsBase.CopyFileToFileStorageFolder"/> copies them.
        /// </summary>
        public string CommonApplicationData
        {
            get
            {
                if (GlobalsBase.IsInDevelopmentMode)
                {
                    return PeldevioApplication.StartupPath;
                }

                return Path.Combine(
                    System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
                    ProductFolderName,
                    GlobalsBase.ProjectGuid.ToString());
            }
        }

        /// <summary>
        /// The folder of the project's packages, relative to a drive (e.g. a USB stick or SD card):
        /// OS3Packages\&lt;project GUID&gt;.
        /// </summary>
        public string OS3PackagesFolderPathwithGUID
        {
            get { return Path.Combine(PackagesFolderName, GlobalsBase.ProjectGuid.ToString()); }
        }

        /// <summary>
        /// The root of the first SD card (the first removable drive that is ready), e.g. "E:\", or empty when
        /// there is none.
        /// </summary>
        public string FirstSdCardDriveLetter
        {
            get
            {
                var sdCard = DriveInfo.GetDrives().FirstOrDefault(drive => drive.DriveType == DriveType.Removable && drive.IsReady);
                return sdCard == null ? string.Empty : sdCard.RootDirectory.FullName;
            }
        }

        /// <summary>
        /// The project's folder on the first SD card, or empty when there is no SD card.
        /// </summary>
        public string FirstSdCardApplicationPath
        {
            get
            {
                string drive = FirstSdCardDriveLetter;
                return string.IsNullOrEmpty(drive) ? string.Empty : Path.Combine(drive, OS3PackagesFolderPathwithGUID);
            }
        }

        /// <summary>
        /// True when the project's storage was placed on the SD card.
        /// </summary>
        public bool StorageLocationIsSdCard { get; set; }
    }
}
