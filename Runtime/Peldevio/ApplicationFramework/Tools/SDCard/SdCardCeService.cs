/*
 * Prepares and watches the SD card that holds the application's database storages at startup, and
 * moves storage files between the SD card and the common application data folder when the selected
 * location changes. The one-time start check verifies that the card is present and writable and
 * starts a background thread that polls for card removal and low free space. It then compares the
 * location recorded in storageNamesMoved.txt with the current one and moves the storage files
 * across. Each storage file path is built from a name in PeldevioApplication.StorageNames plus the
 * cached extension suffix. After the move step, whether or not it failed, the current location is
 * written back to the metadata file for the next start to compare against.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Tools.SDCard
{
    public class SdCardCeService : ISdCardCeService
    {
        /// <summary>
        /// Explicit interface members forward to the private implementations, and
        /// DebuggerStepThrough keeps the debugger from stepping into these one-line wrappers.
        /// </summary>
        [DebuggerStepThrough]
        FormatExternalStorageCardResult ISdCardCeService.IsExternalStorageCardPresent()
        {
            return IsExternalStorageCardPresent();
        }

        [DebuggerStepThrough]
        ulong ISdCardCeService.GetAvailableMemory()
        {
            return GetAvailableMemory();
        }

        [DebuggerStepThrough]
        bool ISdCardCeService.ShouldDbBeStoredOnSD(ISettings settings)
        {
            return ShouldDbBeStoredOnSD(settings);
        }

        void ISdCardCeService.SdCardProjectStartChecks()
        {
            // The flag is static, so the check runs once per process across all instances. It is
            // only set in the finally below, so if DoSDCardStuffOnStartup throws (missing or
            // write-locked card), a later call runs the whole check again.
            if (s_mustCheckOnce)
            {
                return;
            }

            var settings = GlobalsBase.Instance;
            // This call sits outside the try, so card-missing and write-lock exceptions reach the
            // caller instead of being logged.
            DoSDCardStuffOnStartup(settings);

            try
            {
                var fileMetadataPath = Path.Combine(GlobalsBase.Environment.Application.CommonApplicationData, "storageNamesMoved.txt");
                // An existing metadata file holds the location recorded by a previous start.
                // Example: if it recorded the common data folder and the SD card is now selected,
                // that text does not contain the SD path, so storages found in the common data
                // folder are moved to the card. If it already names the SD path, nothing moves.
                if (m_fileHelperCF.Exists(fileMetadataPath))
                {
                    var oldSdCardFilePath = DetermineStorageLocationFromFileMetadata(settings);

                    if (ShouldDbBeStoredOnSD(settings))
                    {
                        MoveFilesToNewLocationIfTheyAreNotFoundOnSd(oldSdCardFilePath,
                            GlobalsBase.Environment.Application.FirstSdCardApplicationPath,
                            GlobalsBase.Environment.Application.CommonApplicationData, true);
                    }
                    else
                    {
                        MoveFilesToNewLocationIfTheyAreNotFoundOnSd(oldSdCardFilePath,
                            GlobalsBase.Environment.Application.CommonApplicationData,
                            GlobalsBase.Environment.Application.FirstSdCardApplicationPath, false);
                    }
                }
                else
                {
                    // No metadata file exists yet, so this is treated as a first start.
                    MoveStoragesToSdCardOnFirstStart(settings);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to update archived db storage locations: " + e);
            }
            finally
            {
                var metadataPath = Path.Combine(GlobalsBase.Environment.Application.CommonApplicationData,
                    "storageNamesMoved.txt");
                // The metadata is overwritten (append false) with the current location even when
                // the move failed, so the next start treats this location as the old one.
                RecordStorageNamesMovedLocation(metadataPath, false, settings);
                s_mustCheckOnce = true;
            }
        }

        /// <summary> Creates a new SDCard handler service </summary>
        public SdCardCeService()
            : this(ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(),
                ServiceContainerCF.GetService<IPlatformFactoryService>().Create<INativeAPI>(),
                ServiceContainerCF.GetServiceLazy<IScreenManager>(),
                ServiceContainerCF.GetServiceLazy<IStorageService>(),
                ServiceContainerCF.GetServiceLazy<ISplashService>(),
                ServiceContainerCF.GetServiceLazy<IStorageClientService>(),
                new FileHelperCF())
        {
        }

        /// <summary> Creates a new SDCard handler service </summary>
        /// <param name="messageBoxServiceCf"> The MessageBox service </param>
        /// <param name="nativeApi"> reference to the nativeAPI </param>
        /// <param name="screenManager"> The screen manager </param>
        /// <param name="storageService"> Reference to the storage service </param>
        /// <param name="splashService"> Reference to the splash screen service </param>
        /// <param name="storageClientService"> Reference to the storage client service </param>
        /// <param name="fileHelper"> Reference to the file helper</param>
        public SdCardCeService(ILazy<IMessageBoxServiceCF> messageBoxServiceCf, INativeAPI nativeApi,
            ILazy<IScreenManager> screenManager, ILazy<IStorageService> storageService, ILazy<ISplashService> splashService,
            ILazy<IStorageClientService> storageClientService, FileHelperCF fileHelper)
        {
            // The lazy services are stored unresolved; their Value is first read inside the
            // methods below.
            m_messageBoxServiceCf = messageBoxServiceCf;
            m_nativeApi = nativeApi;
            m_screenManager = screenManager;
            m_storagService = storageService;
            m_splashScreenService = splashService;
            m_storageClientService = storageClientService;;
            m_fileHelperCF = fileHelper;
        }

        private readonly ILazy<IMessageBoxServiceCF>? m_messageBoxServiceCf;
        private readonly INativeAPI m_nativeApi;
        private readonly ILazy<IScreenManager> m_screenManager;
        private readonly ILazy<IStorageService> m_storagService;
        private readonly ILazy<ISplashService> m_splashScreenService;
        private readonly ILazy<IStorageClientService> m_storageClientService;
        private readonly FileHelperCF m_fileHelperCF;


        /// <summary>
        /// The single polling thread, created by the first InitializeAvailableSdMemory call.
        /// </summary>
        private Thread? m_workerThread;
        /// <summary>
        /// The threshold is in KiB, because free bytes are divided by 1024 before the comparison.
        /// The same number is also inserted into the warning text.
        /// </summary>
        private const ulong LOWMEMORYWARNING = 1000;
        /// <summary>
        /// Cache for the extension suffix built by EntirePostfix.
        /// </summary>
        private string? m_postfix;
        private static bool s_mustCheckOnce = false;
        /// <summary>
        /// The logger is obtained for the GlobalsBase type, so entries appear under that logger's
        /// name.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(GlobalsBase));

        private string EntirePostfix
        {
            get
            {
                // The result always starts with '.', so after the first call the cache is
                // non-empty and reused. Example: an extension of 'db' gives '.db', so a storage
                // named X maps to the file X.db.
                if (!String.IsNullOrEmpty(m_postfix))
                {
                    return m_postfix;
                }
                var storageSettings = PeldevioApplication.ProjectStorageProviderSettings as ILocallyHostedStorageProviderSettings;

                m_postfix = "." + m_storagService.Value.GetStorageProviderFileExtension(storageSettings!.DisplayName);

                return m_postfix;
            }
        }

        /// <summary>
        /// Asks the native API for the free bytes on the volume holding diskRoot. On failure it
        /// returns false and leaves the out value at 0.
        /// </summary>
        private bool CntDrvSp(string diskRoot, out ulong freediSkSpace)
        {
            freediSkSpace = 0;
            FREEDISKSPACE typeStruct = new FREEDISKSPACE();

            if (!m_nativeApi.GetDiskFreeSpaceEx(diskRoot, ref typeStruct))
            {
                return false;
            }

            freediSkSpace = typeStruct.TotalNumberOfFreeBytes;

            return true;
        }

        #region private functions to run thread if SD card storage enabled

        /// <summary> Starts a thread to check for available memory and IsExternalStorageCardHasLowMemory </summary>
        private void InitializeAvailableSdMemory()
        {
            // The null check ensures repeated calls start at most one thread for this instance.
            if (m_workerThread == null)
            {
                // A background thread does not keep the process alive at exit.
                m_workerThread = new Thread(CheckSdCardMemoryTask)
                {
                    Name = "SD Card helper thread",
                    IsBackground = true
                };
                m_workerThread.Start();
            }
        }

        /// <summary> Method to check if the SD card is removed and if the SD card is low on memory </summary>
        private void CheckSdCardMemoryTask()
        {
            // Polls until ApplicationCE.CloseThreads is set. The sleep comes first, so the first
            // check happens 5 seconds after the thread starts.
            while (!ApplicationCE.CloseThreads)
            {
                Thread.Sleep(5000);
                if (IsExternalStorageCardPresent() ==
                    FormatExternalStorageCardResult.ExternalStorageWasNotFoundOnHardDisk)
                {
                    // A missing card directory ends the loop by throwing a shutdown request, which
                    // is not caught in this method.
                    throw new ControlledRequestForShutdownException(
                        MultiLanguageCFExtension.GetTranslation(TextsCF.SdCardNotAvailable));
                }
                // This runs on every pass, so the warning is shown again every 5 seconds while
                // free space stays low.
                WarnIfExternalStorageCardHasLowMemory();
            }
        }

        /// <summary>
        /// This checks if the SDCard has reached a "low memory" state, and shows a warning message if it has
        /// </summary>
        private void WarnIfExternalStorageCardHasLowMemory()
        {
            var freeMemory = GetAvailableMemory();
            // Example: 900,000 free bytes / 1024 = 878 KiB, which is below 1000, so the warning is
            // shown. Integer division truncates, so 1,024,000 bytes gives exactly 1000 and no
            // warning.
            if (freeMemory / 1024 < LOWMEMORYWARNING)
            {
                m_messageBoxServiceCf!.Value.Show(
                    string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.SdCardDoesNotHaveEnoughMemoryAvailable),
                        LOWMEMORYWARNING), "SDCard Message", true, true, null);
            }
        }

        /// <summary> Gets the amount of free space (bytes) on the current storage card </summary>
        /// <returns> Returns the number of bytes of free space on the current storage card </returns>
        private ulong GetAvailableMemory()
        {
            ulong sdMemory;
            // The success flag is ignored. If the native query fails, 0 is returned, which the
            // low-memory check reads as a full card.
            CntDrvSp(GlobalsBase.Environment.Application.FirstSdCardApplicationPath, out sdMemory);
            return sdMemory;
        }

        private FormatExternalStorageCardResult IsExternalStorageCardPresent()
        {
            // Only the existence of the SD application directory is checked, so FormatOK here
            // means present, not that the card's format was examined.
            return !Directory.Exists(GlobalsBase.Environment.Application.FirstSdCardApplicationPath)
                ? FormatExternalStorageCardResult.ExternalStorageWasNotFoundOnHardDisk
                : FormatExternalStorageCardResult.FormatOK;
        }
        #endregion

        #region private core functions

        /// <summary> Re-checks the runmode after the main screen was shown </summary>
        private void SdCardCSplashScreenShown(object sender, EventArgs e)
        {
            // Unsubscribes first so monitoring is started only from the first MainScreenShown
            // event.
            m_screenManager.Value.MainScreenShown -= SdCardCSplashScreenShown;

            InitializeAvailableSdMemory();
        }

        private void MoveFilesToNewLocationIfTheyAreNotFoundOnSd(string currentDirectoryPath, string searchDirectoryPath,
            string newDirectory, bool isMovingToNoneSdCard)
        {
            List<string>? fileNamePaths = null;

            // Contains is used rather than equality because the recorded location read from
            // metadata ends with a line break. If the recorded text already includes the search
            // path, the storages are taken to be in place. An empty recorded location never
            // matches a non-empty path, so the move proceeds.
            if (currentDirectoryPath.Contains(searchDirectoryPath))
            {
                return;
            }

            // Storages are looked up in newDirectory, which is the source of the move here. A
            // missing directory means there is nothing to move.
            if (Directory.Exists(newDirectory))
            {
                fileNamePaths = GetListOfStorageNames(newDirectory);
            }

            if (fileNamePaths == null)
            {
                return;
            }

            if (fileNamePaths.Count > 0)
            {
                // The flag only selects the destination in CopyFilesToNewLocation: true sends the
                // files to the SD card path, false to the common data folder.
                CopyFilesToNewLocation(isMovingToNoneSdCard, fileNamePaths);
            }
        }

        private void MoveStoragesToSdCardOnFirstStart(ISettings settings)
        {
            // Only acts when the SD card is the selected location.
            if (!ShouldDbBeStoredOnSD(settings))
            {
                return;
            }

            // On this path no metadata file exists, so this call creates it, records the current
            // location and returns an empty string.
            string oldSdCardFilePath = DetermineStorageLocationFromFileMetadata(settings);
            string commonApplicationData = GlobalsBase.Environment.Application.CommonApplicationData;
            string sdCardPath = GlobalsBase.Environment.Application.FirstSdCardApplicationPath;

            foreach (var storageName in PeldevioApplication.StorageNames)
            {
                string storagePath = Path.Combine(sdCardPath, storageName + EntirePostfix);

                // When a storage exists in both places, the SD copy is deleted so that the common
                // data copy wins and is moved over it below.
                if (!m_fileHelperCF.Exists(storagePath) || !m_fileHelperCF.Exists(Path.Combine(commonApplicationData, storageName + EntirePostfix)))
                {
                    continue;
                }

                m_fileHelperCF.Delete(storagePath);
            }

            // The empty recorded location never contains sdCardPath, so every storage found in the
            // common data folder is moved to the card.
            MoveFilesToNewLocationIfTheyAreNotFoundOnSd(oldSdCardFilePath, sdCardPath, commonApplicationData, true);
        }

        private List<string> GetListOfStorageNames(string sdCardPath)
        {
            // Returns full paths only for storages that exist under the given directory. The list
            // is empty, not null, when none exist.
            List<string> storageNameFileNames = new List<string>();
            foreach (var storageName in PeldevioApplication.StorageNames)
            {
                string storagePath = Path.Combine(sdCardPath, storageName + EntirePostfix);

                if (!m_fileHelperCF.Exists(storagePath))
                {
                    continue;
                }

                storageNameFileNames.Add(storagePath);
            }

            return storageNameFileNames;
        }

        private void InitializeSdCardMonitoring()
        {
            // No card monitoring is started in development mode.
            if (PeldevioApplication.IsInDevelopmentMode)
            {
                return;
            }

            // If the main screen already exists, monitoring starts at once.
            if (m_screenManager.Value.MainScreen != null)
            {
                InitializeAvailableSdMemory();
                return;
            }

            var settings = GlobalsBase.Instance;
            // With no settings, or a run that is not headless, the start is deferred until the
            // main screen is shown. Headless runs start immediately.
            if (settings == null || !settings.SystemSettings.IsHeadless)
            {
                m_screenManager.Value.MainScreenShown += SdCardCSplashScreenShown;
                return;
            }

            InitializeAvailableSdMemory();
        }

        private void RecordStorageNamesMovedLocation(string filePath, bool append, ISettings settings)
        {
            // The append flag decides whether the location is added to the file or replaces its
            // contents. The start check always passes false.
            using (var sw = new StreamWriter(filePath, append))
            {
                if (!ShouldDbBeStoredOnSD(settings))
                {
                    sw.Write(GlobalsBase.Environment.Application.CommonApplicationData);
                    return;
                }

                // A leading drive prefix (a word character, a colon and a backslash) is stripped
                // from the SD path before writing. When reading,
                // DetermineStorageLocationFromFileMetadata replaces occurrences of 'NAND Flash\'
                // with FirstSdCardDriveLetter.
                string sdStoreLocation = Regex.Replace(GlobalsBase.Environment.Application.FirstSdCardApplicationPath, @"^\w:\\", "");

                sw.Write(sdStoreLocation);
            }
        }

        private string DetermineStorageLocationFromFileMetadata(ISettings projectSettings)
        {
            var storageMetadataPath = Path.Combine(GlobalsBase.Environment.Application.CommonApplicationData,
                "storageNamesMoved.txt");
            // Stays empty when the metadata file does not exist yet.
            string fileOldSdCardLocation = "";

            if (!m_fileHelperCF.Exists(storageMetadataPath))
            {
                //this handles the case were launch is the first time with metadata file
                m_fileHelperCF.Create(storageMetadataPath);
                RecordStorageNamesMovedLocation(storageMetadataPath, true, projectSettings);
                return fileOldSdCardLocation;
            }

            StringBuilder fileOldSdCardLocationBuilder = new StringBuilder();

            using (StreamReader sr = new StreamReader(storageMetadataPath))
            {
                string? line;

                while ((line = sr.ReadLine()) != null)
                {
                    // Lines are joined with AppendLine, so the result ends in a line break even
                    // for a single-line file.
                    fileOldSdCardLocationBuilder.AppendLine(line);
                }
            }

            fileOldSdCardLocation = fileOldSdCardLocationBuilder.ToString().Replace("NAND Flash\\", GlobalsBase.Environment.Application.FirstSdCardDriveLetter);
            return fileOldSdCardLocation;
        }

        private bool ShouldDbBeStoredOnSD(ISettings settings)
        {
            // The settings argument is not used. The decision comes only from the environment's
            // StorageLocationIsSdCard flag.
            return GlobalsBase.Environment.Application.StorageLocationIsSdCard;
        }

        private void CopyFilesToNewLocation(bool shouldMoveNoneSdCard, List<string> fileNamePaths)
        {
            if (shouldMoveNoneSdCard)
            {
                Log.Info("Found storages on none SdCard move to " + GlobalsBase.Environment.Application.FirstSdCardApplicationPath);
                MoveFilesToSearchLocation(fileNamePaths, GlobalsBase.Environment.Application.FirstSdCardApplicationPath);
            }
            else
            {
                Log.Info("Found storages on SDCard move storages to " + GlobalsBase.Environment.Application.CommonApplicationData);
                MoveFilesToSearchLocation(fileNamePaths, GlobalsBase.Environment.Application.CommonApplicationData);
            }
        }

        /// <summary>
        /// Splash text shown while storages are moved, and also used as the key to remove it
        /// afterwards.
        /// </summary>
        private const string COUNTING0 = "Copying Files from old storage location";

        private void MoveFilesToSearchLocation(List<string> fileNamePaths, string storageLocation)
        {
            // ReSharper disable once TooWideLocalVariableScope
            int counting;
            // The splash message stays up for the whole loop and is removed after the last file.
            m_splashScreenService.Value.AddMessage(COUNTING0, false);
            for (counting = 0; counting < fileNamePaths.Count; counting++)
            {
                // we should move files instead of copying them because when copy file name alerts sometimes
                // gives exception then when loging throw doTransaction 
                // when you move the first file no exception is throw on copy and everything is working
                // the idea is not to throws exception but we don't know where is this behavior come from from 
                var newfilePath = Path.Combine(storageLocation, Path.GetFileName(fileNamePaths[counting]));
                // An existing file at the destination is deleted first so the move does not
                // collide with it.
                if (m_fileHelperCF.Exists(newfilePath))
                {
                    m_fileHelperCF.Delete(newfilePath);
                }

                // The storage client is given the storage name (file name without extension), the
                // source directory and the full target path.
                m_storageClientService.Value.MoveDatabaseFile(Path.GetFileNameWithoutExtension(fileNamePaths[counting]), Path.GetDirectoryName(fileNamePaths[counting]), newfilePath);
            }
            m_splashScreenService.Value.RemoveMessage(COUNTING0);
        }

        private void DoSDCardStuffOnStartup(ISettings settings)
        {
            if (ShouldDbBeStoredOnSD(settings))
            {
                CreateAndCheckSdCardUsable();
                InitializeSdCardMonitoring();
            }
        }

        private void CreateAndCheckSdCardUsable()
        {
            var sdDir = GlobalsBase.Environment.Application.FirstSdCardApplicationPath;

            // A missing SD application directory aborts startup with a translated
            // MissingSdCardException.
            if (!Directory.Exists(sdDir))
            {
                throw new MissingSdCardException(MultiLanguageCFExtension.GetTranslation(TextsCF.CantFindSDCardAndSDCardSelectedAsStorageDestination),
                    new DirectoryNotFoundException());
            }

            var sdTestPath = Path.Combine(sdDir, "testdir");

            try
            {
                // Creating a test entry checks that the card is writable. Access denied is treated
                // as a write lock and aborts startup with WritelockedSdException; other errors are
                // only logged and startup continues.
                m_fileHelperCF.Create(sdTestPath);
            }
            catch (Exception e)
            {
                if (e is UnauthorizedAccessException)
                {
                    throw new WritelockedSdException(MultiLanguageCFExtension.GetTranslation(TextsCF.SDCardWriteLockedException), e);
                }
                else
                {
                    Log.Error("Failed to create test dir: ", e);
                }
            }

            // Removes the test entry if it was created, leaving the card as it was.
            if (m_fileHelperCF.Exists(sdTestPath))
            {
                m_fileHelperCF.Delete(sdTestPath);
            }
        }
        #endregion
    }
}
