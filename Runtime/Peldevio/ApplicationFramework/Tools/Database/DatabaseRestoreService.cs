/*
 * Lets a user schedule a restore of the main and non-volatile databases from backup files, and
 * applies that restore on a later run. RestoreDatabases first checks the run mode and database
 * types, then calls a deferred selection function that shows the selection dialog and a shutdown
 * warning. If the user goes ahead, the chosen paths are saved in a RestoreDatabaseDto, an exit
 * code is set and the application exits. CheckAndPerformUserTriggeredRestore later reads and
 * deletes that DTO, and restores each matching storage after a disk-space check. RestoreFileTarget
 * holds one database's chosen backup file and checks its schema.
 */
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Generic.Constants;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Storage.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ILazyMessageBoxService = Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>;
using ServiceContainer = Core.Api.Service.ServiceContainerCF;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// Service collaborators are resolved lazily, so building an instance through the parameterless
    /// constructor does not yet touch the service container.
    /// </summary>
    public class DatabaseRestoreService : IDatabaseRestoreService
    {
        private readonly Core.Api.Utilities.ILazy<IStorageClientService> _storageClientService;
        private readonly Core.Api.Utilities.ILazy<IStorageCacheService> _storageCacheService;

        public DatabaseRestoreService()
          : this(ServiceContainer.GetServiceLazy<IMessageBoxServiceCF>(), ServiceContainer.GetServiceLazy<IStorageClientService>(), ServiceContainer.GetServiceLazy<IStorageCacheService>())
        {
        }

        public DatabaseRestoreService(
          ILazyMessageBoxService messageBoxService,
          Core.Api.Utilities.ILazy<IStorageClientService> storageClientService,
          Core.Api.Utilities.ILazy<IStorageCacheService> storageCacheService)
        {
            this._messageBoxService = messageBoxService;
            this._storageClientService = storageClientService;
            this._storageCacheService = storageCacheService;
        }

        private ILazyMessageBoxService _messageBoxService { get; }

        private static readonly ILog log = LogManager.GetLogger(typeof(DatabaseRestoreService));

        /// <summary>
        /// This is worked out again on each access. It resolves two storage names and requires each
        /// to report the ".opx" extension. A storage that is not found or not an
        /// ILocallyHostedStorage falls back to ".opx" and so passes.
        /// </summary>
        private static bool HasSupportedDatabaseTypes => ValidateDatabaseType(StringResolver.Resolve("", 61595)) && ValidateDatabaseType(StringResolver.Resolve("", 61061));

        private NotificationLogic _notificationLogic;

        /// <summary>
        /// Created on first use and then reused for every later progress notification from this
        /// instance.
        /// </summary>
        private NotificationLogic NotificationLogic => this._notificationLogic ?? (this._notificationLogic = new NotificationLogic((Bitmap)null));

        /// <summary>
        /// Returns a deferred function rather than showing the dialog at once. This lets
        /// PerformDatabaseSelection finish its mode and database-type checks before any UI appears.
        /// </summary>
        private Func<DatabaseParams> GetUserDatabaseSelection(bool showMainDbSelection, bool showNvDbSelection){
            return () => {
                BackupPaths backupPaths = new BackupPaths(showMainDbSelection, showNvDbSelection);
                DatabaseRestoreSelectionDialog restoreDatabaseDialog = new DatabaseRestoreSelectionDialog(backupPaths);

                // jump out if its not OK
                if (restoreDatabaseDialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                // confirm the shutdown before the restore is scheduled
                PeldevioDialogResult result = this._messageBoxService.Value.Show(TextsCF.RestoreDatabaseShutdown.GetTranslation(), TextsCF.RestoreDatabaseShutdownCaption.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
                // Only Cancel or No counts as a refusal. Any other result lets the restore go
                // ahead.
                bool isCancelled;
                if (result == PeldevioDialogResult.Cancel)
                {
                    isCancelled = true;
                }
                else
                {
                    if (result == PeldevioDialogResult.No)
                    {
                        isCancelled = true;
                    }
                    else
                     {
                        isCancelled = false;
                    }
                }

                // user did not confirm the shutdown
                if (isCancelled)
                {
                    return null;
                }

                // A path is filled in only when its target is selected and has a file path, as
                // IsRestorePending requires. Otherwise it stays null, and PerformDatabaseSelection
                // then treats that database as not chosen.
                return new DatabaseParams
                {
                    MainDatabaseFilepath = backupPaths.MainTarget.IsRestorePending ? backupPaths.MainTarget.FilePath : null,
                    NonVolatileDatabaseFilepath = backupPaths.NonVolatileTarget.IsRestorePending ? backupPaths.NonVolatileTarget.FilePath : null
                };
            };
        }

        private Func<DatabaseParams> GetUserDatabaseSelection(Action<string> onError, DatabaseParams database)
        {
            return () => {
                if (String.IsNullOrEmpty(database.MainDatabaseFilepath)) if (String.IsNullOrEmpty(database.NonVolatileDatabaseFilepath)) return null;
                if (!ValidateDatabaseFile(database.MainDatabaseFilepath, onError)) return null;
                if (!ValidateDatabaseFile(database.NonVolatileDatabaseFilepath, onError)) return null;

                return database;
            };
        }

        private bool ValidateDatabaseFile(string databaseFile, Action<string> onError)
        {
            if (String.IsNullOrEmpty(databaseFile)) return true;

            if (!File.Exists(databaseFile))
            {
                onError(String.Format(TextsCF.FileNotFound, databaseFile));
                return false;
            }

            this.NotificationLogic.UpdateNotificationMessage(TextsCF.DatabaseRestoreValidatingFile, 2, true);
            bool isValid = this._storageClientService.Value.IsValidDbSchema(databaseFile);
            this.NotificationLogic.HideNotification();

            if (isValid)
            {
                return true;
            }

            onError(TextsCF.DatabaseRestoreFileNotMatch);
            return false;
        }

        /// <summary>
        /// Returns true only when a restore has been scheduled and the exit has been started. Every
        /// check that blocks the restore returns false, and so does a null selection.
        /// </summary>
        private bool PerformDatabaseSelection(Action<string> onError, Func<DatabaseParams> selection)
        {
            if (PeldevioApplication.IsInvNextSimulationMode)
            {
                // In simulation mode the user is told with a message box, and the selection
                // function is never called.
                this._messageBoxService.Value.Show(TextsCF.DatabaseRestoreSelectionDialog_Database_restore_is_not_supported_in_simulation_mode.GetTranslation(), "", true, null);
                return false;
            }

            var globals = GlobalsBase.Instance;
            // A missing GlobalsBase instance counts as not headless. In headless mode the refusal
            // is logged only, because no dialog is shown.
            if (globals?.SystemSettings.IsHeadless ?? false)
            {
                log.Info(TextsCF.DatabaseRestoreSelectionDialog_Database_restore_is_not_supported_in_headless_mode.GetTranslation());
                return false;
            }

            if (!HasSupportedDatabaseTypes)
            {
                onError(TextsCF.RestoreDatabase_DatabaseTypeError.GetTranslation());
                return false;
            }

            var databaseParams = selection();
            if (databaseParams == null)
            {
                return false;
            }

            // The restore flags come from the paths. A database is restored only when its path is
            // non-empty, so a null or empty path leaves it out.
            PerformDatabaseRestore(!String.IsNullOrEmpty(databaseParams.MainDatabaseFilepath),
                !String.IsNullOrEmpty(databaseParams.NonVolatileDatabaseFilepath),
                databaseParams.MainDatabaseFilepath,
                databaseParams.NonVolatileDatabaseFilepath);
            return true;
        }

        void IDatabaseRestoreService.RestoreDatabases(bool showMainDb, bool showNvDb)
        {
            // Every error from this path is shown to the user as a plain message box.
            Action<string> showError = (string text) => this._messageBoxService.Value.Show(text, "", true, null);
            PerformDatabaseSelection(showError, GetUserDatabaseSelection(showMainDb, showNvDb));
        }

        void IDatabaseRestoreService.CheckAndPerformUserTriggeredRestore(IEnumerable<IStorage> storageElements)
        {
            String mainDatabaseBackupFilePath = null;
            // Without a saved restore request the startup path does nothing.
            if (!RestoreDatabaseDto.Exists())
                return;
            Dictionary<String, String> mappedLocalStorages = DetermineLocalStorages();
            // The request is read into the lookup table and then deleted before any storage is
            // changed. So this method acts on a saved request at most once, even if a restore
            // below is skipped or fails.
            RestoreDatabaseDto.Delete();
            foreach (IStorage storage in storageElements)
            {
                // Backup file exists for the current local storage and as such, can be restored
                if (mappedLocalStorages.ContainsKey(storage.Name))
                {
                    // Only storages whose Name matches a key built by DetermineLocalStorages are
                    // restored. All other storages are left untouched.
                    mainDatabaseBackupFilePath = mappedLocalStorages[storage.Name];
                }
                else
                {
                    // Ignore this local storage element as it is not marked to be restored.
                    continue;
                }

                // Assuming delete & restore operations are treated atomically
                // there's no need for an additional check here
                if (!this.HasAvailableDiskSpace(storage, mainDatabaseBackupFilePath))
                {
                    continue;
                }

                // Delete the currently existing local database to be restored from a backup
                // Reason: We won't have enough space on C after the restore for everyone to save the additional db, also our backup restore is atomic
                if (!mainDatabaseBackupFilePath.StartsWith(StringResolver.Resolve("", 61453)))
                {
                    storage.Delete();
                }

                storage.RestoreBackup(mainDatabaseBackupFilePath);
                log.InfoFormat("The database '{0}' was successfully restored from '{1}'.", storage.Name, mainDatabaseBackupFilePath);

            }
        }

        private static bool ValidateDatabaseType(string filePath)
        {
            string database1FileExtension = (ServiceContainer.GetService<IStorageCacheService>().GetStorage(filePath) as ILocallyHostedStorage)?.FileExtension ?? (".opx");
            string database2FileExtension = (".opx");
            return database1FileExtension == database2FileExtension;
        }

        /// <summary>
        /// Maps storage names to backup filenames. An entry is added for each database the saved
        /// request marks for restore, so the table has zero, one or two entries.
        /// </summary>
        private static Dictionary<String, String> DetermineLocalStorages()
        {
            Dictionary<String, String> lookupTable = new Dictionary<String, String>();
            RestoreDatabaseDto restoreDatabaseDto = RestoreDatabaseDto.Load();
            if (restoreDatabaseDto.RestoreMainDatabase)
            {
                lookupTable.Add(StorageConstantsCF.MainControlCollectionStorageName, restoreDatabaseDto.MainDatabaseFilename);
            }

            if (restoreDatabaseDto.RestoreNonVolatileDatabase)
            {
                lookupTable.Add(StorageConstantsCF.VolatileDataDatabase, restoreDatabaseDto.NonVolatileDatabaseFilename);
            }
            return lookupTable;
        }

        /// <summary>
        /// Skips a storage whose backup file is missing, and logs the error only. A lack of space
        /// is both logged and shown to the user.
        /// </summary>
        private bool HasAvailableDiskSpace(IStorage storage, string mainDatabaseBackupFilePath)
        {
            if (!File.Exists(mainDatabaseBackupFilePath))
            {
                log.ErrorFormat("Cannot restore the database '{0}' from '{1}'. Reason: Could not find the backup file.", storage.Name, mainDatabaseBackupFilePath);
                return false;
            }

            // The storage's current size is added to the free space, because that storage is
            // normally deleted before the backup is restored.
            long availableDiskSpace = (long)storage.FreeDiskSpaceFunc(PeldevioApplication.StartupPath) + storage.Size;
            ulong driveClusterSize = (ulong)ServiceContainer.GetService<INativeAPI>().GetDiskClusterSize(PeldevioApplication.StartupPath); // Get the cluster size for the drive of the application.
            ulong fileSizeOnDisk = (ulong)(new FileInfo(mainDatabaseBackupFilePath).Length);                 // Get the actual, on-disk size of the file
            // Rounds the file size up to whole clusters. For example, with 4096-byte clusters and
            // a 10000-byte file: (9999 / 4096) + 1 = 3 clusters, which is 12288 bytes needed. The
            // available space must be strictly greater than this.
            ulong driveClusterSizeFileSize = driveClusterSize * ((fileSizeOnDisk - 1ul) / driveClusterSize + 1ul);
            if ((ulong)availableDiskSpace > driveClusterSizeFileSize)
            {
                return true;
            }

            log.ErrorFormat("Cannot restore the database '{0}' from '{1}'. Reason: It requires more disk space to store the actual database and a backup.", storage.Name, mainDatabaseBackupFilePath);
            this._messageBoxService.Value.Show(string.Format(TextsCF.RestoreDatabaseInsufficientDiskSpace.GetTranslation(), storage.Name, mainDatabaseBackupFilePath), TextsCF.RestoreDatabaseInsufficientDiskSpaceCaption.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
            return false;
        }

        /// <summary>
        /// Does not restore anything itself. It saves the selection as a RestoreDatabaseDto, sets
        /// the RestoredDatabases exit code and then asks the application to exit. The saved request
        /// is what CheckAndPerformUserTriggeredRestore looks for later.
        /// </summary>
        private void PerformDatabaseRestore(bool showMainDb, bool showNvDb, string mainDbFilepath, string nonVolatileFilepath)
        {
            RestoreDatabaseDto restoreDatabaseDto = new RestoreDatabaseDto();
            restoreDatabaseDto.Populate(showMainDb, showNvDb, mainDbFilepath, nonVolatileFilepath);
            restoreDatabaseDto.Save();
            GlobalsBase.ExitCode = ApplicationExitCode.RestoredDatabases;
            PeldevioApplication.Exit();
        }
    }
}

/// <summary>
/// One restorable database inside a BackupPaths selection. Its FilePath and IsSelected are set from
/// outside, and it takes part in a restore only when IsRestorePending is true.
/// </summary>
internal class RestoreFileTarget
{
    private readonly ILazy<IStorageClientService> _storageClientService;
    private readonly ILazy<IMessageBoxServiceCF> _messageBoxService;
    private NotificationLogic _notificationLogic;
    private readonly BackupPaths _selection;
    private string _filePath;
    private bool _isSelected;

    /// <summary>
    /// Kept unchanged from construction and exposed read-only through MainFilename,
    /// NonVolatileFilename and Identifier.
    /// </summary>
    private readonly string mainFilename;
    private readonly string nonVolatileFilename;
    private readonly string identifier;

    /// <summary>
    /// The public constructor gets its services lazily from the service container. The private one
    /// takes them directly.
    /// </summary>
    public RestoreFileTarget(BackupPaths selection, string mainFilename, string nonVolatileFilename, 
        string identifier) 
        : this(selection, mainFilename, nonVolatileFilename,identifier, 
              ServiceContainer.GetServiceLazy<IStorageClientService>(), ServiceContainer.GetServiceLazy<IMessageBoxServiceCF>()) { }

    private RestoreFileTarget(BackupPaths selection, string mainFilename, string nonVolatileFilename, 
        string identifier, ILazy<IStorageClientService> storageClientService, ILazy<IMessageBoxServiceCF> messageBoxService)
    {
        this._selection = selection;
        this._storageClientService = storageClientService;
        this._messageBoxService = messageBoxService;

        this.mainFilename = mainFilename;
        this.nonVolatileFilename = nonVolatileFilename;
        this.identifier = identifier;
    }

    private NotificationLogic NotificationLogic =>
        this._notificationLogic ?? (this._notificationLogic = new NotificationLogic((Bitmap)null));

    public BackupPaths Selection => this._selection;
    public string FilePath { get => this._filePath; set => this._filePath = value; }
    public bool IsSelected { get => this._isSelected; set => this._isSelected = value; }
    public string MainFilename => this.mainFilename;
    public string NonVolatileFilename => this.nonVolatileFilename;
    public string Identifier => this.identifier;
    /// <summary>
    /// Needs both a selection and a non-empty file path. Clearing either one withdraws this target
    /// from the restore.
    /// </summary>
    public bool IsRestorePending => (this.IsSelected && !String.IsNullOrEmpty(this.FilePath));

    /// <summary>
    /// Shows a progress notification while the schema check of FilePath runs, and hides it again
    /// once the check returns.
    /// </summary>
    public void ValidateSchema()
    {
        this.NotificationLogic.UpdateNotificationMessage(TextsCF.DatabaseRestoreValidatingFile, 3, true);
        bool isValid = this._storageClientService.Value.IsValidDbSchema(this.FilePath);
        this.NotificationLogic.HideNotification();

        if (isValid)
        {
            return;
        }

        this._messageBoxService.Value.Show(TextsCF.DatabaseRestoreFileNotMatch.GetTranslation(), TextsCF.DatabaseRestoreFileNotMatchCaption.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
        // An invalid file is dropped by clearing FilePath. This makes IsRestorePending false, so
        // the rejected file can never reach the saved restore request.
        this.FilePath = null;
    }
}
