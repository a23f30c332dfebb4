/*
 * Holds the file, folder and path names shared by the transfer code, two lists of storage folder
 * names, and maps from file or folder names to localized texts.
 */
using System.Collections.Generic;
using System.IO;
using Transfer.Resources;

namespace Transfer.Utilities
{
    public static class LibraryConstants
    {
        public const string DatabaseLocationFile = "DatabaseLocation.txt";
        /// <summary>
        /// Starts and ends with a backslash; given as a later argument to Path.Combine, it counts
        /// as rooted and discards the earlier parts.
        /// </summary>
        public const string FlashDriveProjectPath = @"\FlashDrive\Project\";
        public const string ProjectTransferConfirmListXmlPath = @"Configurations\ProjectTransferConfirmList.xml";
        public const string FlashDrivePath = "FlashDrive";
        public const string ProjectPath = "Project";
        public const string OutputPath = "Output";
        public const string ProjectFilesFolderName = "Project Files";
        public const string CabFileExtension = ".cab";
        public const string ProjectBacklightSettingsFileName = "ProjectBacklightSettings.xml";
        public const string TransferLockFileName = "TransferLock.hex";

        private const string DatabaseFolderName = "Database";
        private const string NonVolatileDatabaseFolderName = "NonVolatileDatabase";
        private const string AuditTrailFolderName = "audittrail";
        private const string StorageProviderFolderName = "StorageProvider";

        /// <summary>
        /// Both properties build a new collection on each read, so callers cannot change what later
        /// readers see; the two hold the same four names in a different order.
        /// </summary>
        public static IEnumerable<string> NameOfStoragesToKeepOnProjectUpdate => new []
        {
            DatabaseFolderName,
            AuditTrailFolderName,
            NonVolatileDatabaseFolderName,
            Path.GetFileNameWithoutExtension(StorageProviderFolderName)
        };

        public static IEnumerable<string> FilesRelatedToExport => new List<string>
        {
            DatabaseFolderName, NonVolatileDatabaseFolderName, StorageProviderFolderName, AuditTrailFolderName
        };

        /// <summary>
        /// Keys are matched case-sensitively by the default comparer; the localized values are read
        /// once when the class is first initialized and are not re-read afterwards, even if the UI
        /// culture changes.
        /// </summary>
        public static readonly Dictionary<string, string> FilesToConfirm =
            new Dictionary<string, string>
            {
                {"aILInfoProperties.xml", TransferLibTexts.LocalizedText63},
                {"DataLog.xml", TransferLibTexts.LocalizedText62},
                {"Device.Backlight.xml", TransferLibTexts.LocalizedText01},
                {"ExposedDevices.xml", TransferLibTexts.LocalizedText03},
                {"Languages.xml", TransferLibTexts.LocalizedText57},
                {"Messages.xml", TransferLibTexts.LocalizedText17},
                {"Peldevio.Rtls.ConfigurationParameters.xml", TransferLibTexts.LocalizedText48},
                {"Peldevio.Rtls.NetworkDevices.xml", TransferLibTexts.LocalizedText02},
                {"Peldevio.Core.Peldevio.xml", TransferLibTexts.LocalizedText60},
                {"Project.xml", TransferLibTexts.LocalizedText73}
            };

        /// <summary>
        /// Same shape as FilesToConfirm, keyed by folder name.
        /// </summary>
        public static readonly Dictionary<string, string> FoldersToConfirm = new Dictionary<string, string>
        {
            {"Images", TransferLibTexts.LocalizedText11}
        };
    }
}
