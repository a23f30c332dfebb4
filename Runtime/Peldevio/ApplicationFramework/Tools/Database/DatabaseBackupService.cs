/*
 * Backs up the runtime, non-volatile and audit-trail databases to a chosen target, such as USB, SD
 * card, the app-data folder or an internal location. The interface method BackupDatabases parses
 * the target name into SelectedTarget and queues each requested storage that exists, pairing it
 * with a per-storage action. PerformBackupForTargets then either runs an internal backup through
 * the storage client service or calls each action, which opens a dialog through
 * PeldevioApplication.InvokeSynchronized. On PC the path runs ShowBackupDatabase,
 * BackupDatabaseforVNext, PerformBackup, GetSelectedPath and BackupStorage, and SelectedPath
 * carries the result from one step to the next. BackupStorage either runs the storage's own Backup
 * at once or enqueues it, and OnAsyncCopyReady later tells the open Dialog that the copy is done.
 * The audit-trail and non-volatile services are cast to DatabaseBackupService and given this
 * instance's SelectedTarget, so each copy runs against that instance's own Storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.AuditTrail;
using Peldevio.ApplicationFramework.Tools.NonVolatile;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseBackupService : IDatabaseBackupService
    {
        #region Constants

        /// <summary>
        /// The default StorageName, and also the key under which BackupDatabases looks up the main
        /// runtime storage.
        /// </summary>
        private const string RuntimeFilename = "RuntimeData";
        /// <summary>
        /// BackupStorage compares the storage name it receives against this value and always copies
        /// such a storage at once, never through the queue.
        /// </summary>
        private const string AuditTrailStorageName = "AuditTrail";
        /// <summary>
        /// When BackupStorage is given this name, it first asks the import/export service to
        /// prepare the alarm database.
        /// </summary>
        private const string NonVolatileStorageName = "NonVolatile";
        /// <summary>
        /// GetSelectedPath removes a trailing separator followed by this folder name, ignoring
        /// case, so the backup lands in the parent folder.
        /// </summary>
        private const string ExportFolder = "Exports";
        /// <summary>
        /// Put between the storage name and the message in UpdateNotification, giving text such as
        /// "NonVolatile: &lt;message&gt;".
        /// </summary>
        private const string NotificationSeparator = ": ";

        private static readonly ILog Log = LogManager.GetLogger(typeof(DatabaseBackupService));

        /// <summary>
        /// Resolved once when the type is initialised, so every instance shares the same path
        /// logic.
        /// </summary>
        private static readonly IFilePathLogic FilePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();

        #endregion

        #region Private Fields

        /// <summary>
        /// Lets only one BackupStorage call on this instance choose and start its backup at a time;
        /// the lock ends once the work is run or enqueued.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Each lazy service is resolved only on its first .Value access, not in the constructor.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceCF> messageBoxService;

        private readonly ILazy<IDatabaseImportExportService> importExportService;

        private readonly ILazy<IStorageCacheService> storageCacheService;

        private readonly ILazy<IStorageClientService> storageClientService;

        private readonly ILazy<IAuditTrailService> auditTrailService;

        private readonly ILazy<INonVolatileService> nonVolatileService;


        /// <summary>
        /// Created on first use by TheNotificationLogic and reused for every later notification.
        /// </summary>
        private NotificationLogic notificationLogic;

        /// <summary>
        /// The dialog opened by BuildBackupDialog or BuildNonVolatileBackupDialog, kept here so
        /// OnAsyncCopyReady can reach it after a queued copy finishes.
        /// </summary>
        private DatabaseBackupDialog Dialog;

        /// <summary>
        /// Holds at most one validator; RegisterActionValidator replaces any earlier one.
        /// </summary>
        private Func<object, object, bool> actionValidator;

        #endregion

        #region Constructors

        /// <summary>
        /// Pulls every dependency lazily from the service container; none of them is resolved until
        /// it is used.
        /// </summary>
        public DatabaseBackupService()
            : this(
                ServiceContainerCF.GetServiceLazy<IStorageCacheService>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(),
                ServiceContainerCF.GetServiceLazy<IDatabaseImportExportService>(),
                ServiceContainerCF.GetServiceLazy<IStorageClientService>(),
                ServiceContainerCF.GetServiceLazy<IAuditTrailService>(),
                ServiceContainerCF.GetServiceLazy<INonVolatileService>())
        {
        }

        /// <summary>
        /// Only stores the lazy wrappers, so tests or other callers can supply their own services.
        /// </summary>
        public DatabaseBackupService(
            ILazy<IStorageCacheService> storageCacheService,
            ILazy<IMessageBoxServiceCF> messageBoxService,
            ILazy<IDatabaseImportExportService> importExportService,
            ILazy<IStorageClientService> storageClientService,
            ILazy<IAuditTrailService> auditTrailService,
            ILazy<INonVolatileService> nonVolatileService)
        {
            this.storageCacheService = storageCacheService;
            this.messageBoxService = messageBoxService;
            this.importExportService = importExportService;
            this.storageClientService = storageClientService;
            this.auditTrailService = auditTrailService;
            this.nonVolatileService = nonVolatileService;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the storage name
        /// </summary>
        protected virtual string StorageName
        {
            // Overriding this changes which cached storage Storage, EnqueuedStorageOperations and
            // every backup in this instance work on.
            get { return RuntimeFilename; }
        }

        /// <summary>
        /// Gets the storage
        /// </summary>
        protected virtual IStorage Storage
        {
            // Looked up in the cache on each access rather than stored, so it always reflects the
            // cache's current entry for StorageName.
            get { return StorageCacheService.GetStorage(StorageName); }
        }

        protected virtual IEnqueuedStorageOperations EnqueuedStorageOperations
        {
            // The as cast gives null when the storage does not support enqueued operations; the
            // queued branch of BackupStorage then throws inside its try, which is logged and
            // returns false.
            get { return this.StorageCacheService.GetStorage(StorageName) as IEnqueuedStorageOperations; }
        }

        protected IStorageCacheService StorageCacheService
        {
            get { return this.storageCacheService.Value; }
        }

        protected IMessageBoxServiceCF MessageBox
        {
            get { return this.messageBoxService.Value; }
        }

        private NotificationLogic TheNotificationLogic
        {
            // The null-coalescing assignment creates the logic on first access only.
            get { return this.notificationLogic ?? (this.notificationLogic = new NotificationLogic()); }
        }

        private ILocallyHostedStorage TheStorageAsLocallyHostedStorage
        {
            // A direct cast, so it throws InvalidCastException when the storage is not locally
            // hosted; GetSelectedPath and GetDestinationFileNamePath rely on it.
            get { return (ILocallyHostedStorage)this.Storage; }
        }

        /// <summary>
        /// Read only by VerifyActionIsValidOnNewTarget and written only by RegisterActionValidator.
        /// </summary>
        private Func<object, object, bool> ActionValidator
        {
            get { return this.actionValidator; }
            set { this.actionValidator = value; }
        }

        #endregion

        /// <summary>
        /// Shared state set by BackupDatabases from the source string; GetSelectedPath uses it to
        /// pick the path, and HandleBackupException uses it to pick the disk-full message.
        /// </summary>
        public Targets? SelectedTarget { get; set; }

        /// <summary>
        /// Written by GetSelectedPath, used by PerformBackup, and reset to empty after each backup
        /// so the next run works it out again.
        /// </summary>
        public string SelectedPath { get; set; }

        /// <summary>
        /// Gets a flag that indicates whether the current platform is Windows PC or not.
        /// </summary>
        public bool IsPC => Environment.OSVersion.Platform == PlatformID.Win32NT;

        #region Public Methods

        /// <summary>
        /// Shows the database backup menu
        /// </summary>
        protected void ShowBackupDatabase<T>(bool enableCancel, T exportDialog, string fileNameToDisplay) where T : DatabaseBackupDialog
        {
            // In simulation mode nothing is backed up; the user only sees a message.
            if (PeldevioApplication.IsInvNextSimulationMode)
            {
                MessageBox.Show(TextsCF.NoDatabaseBackupInSimulationMode.GetTranslation());
                return;
            }

            //If file is remote, export it
            if (!this.Storage.IsLocallyHosted())
            {
                // A remote storage is not copied through a dialog; the destination is the storage
                // name plus "_" and the current UTC tick count, for example
                // "RuntimeData_638000000000000000". It is passed straight to BackupStorage without
                // building a path first.
                BackupStorage(this.Storage.Name, this.Storage.Name + "_" + DateTime.UtcNow.Ticks);
                return;
            }

            //On WinCE, we have our own export dialog box
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // The handler is attached only while the dialog is open and removed once it
                // closes, so a dialog that is reused does not start a second copy.
                exportDialog.CopyDatabase += OnCopyStorage;

                ApplyUsbConfiguration(exportDialog);

                exportDialog.CopyDatabase -= OnCopyStorage;

                return;
            }

            //On PC, we back up to the selected target
            this.BackupDatabaseforVNext(fileNameToDisplay);
        }

        /// <summary>
        /// Shows the file dialog for browsing a location to save the backup
        /// </summary>
        protected void ShowFileDialogforBrowse<T>(bool enableCancel, T exportDialog) where T : DatabaseBackupDialog
        {
            // Lets the user pick a save location and backs the storage up there; when cancel is
            // not allowed, a cancelled dialog shows a message and opens the dialog again until OK
            // is chosen.
            var destinationFileNamePath = string.Empty;

            var locallyHostedStorage = this.Storage.CastTo<ILocallyHostedStorage>();

            SaveFileDialog saveFileDialog = default(SaveFileDialog);

            var ofd = new SaveFileDialog();

            ofd.Filter = FileDialogFilters.DatabaseFiles.Value;
            // Suggests a file name made of the storage name, an underscore and the storage's file
            // extension.
            ofd.FileName = this.Storage.Name + "_" + locallyHostedStorage.FileExtension;

            saveFileDialog = ofd;

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                if (!enableCancel)
                {
                    if (MessageBox != null)
                    {
                        MessageBox.Show(TextsCF.DatabaseCannotChooseCancel.GetTranslation(), TextsCF.DatabaseCannotChooseCancelHeader.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioDialogResult.OK);
                    }

                    // Calls itself again each time the user cancels, so with enableCancel false
                    // the method only returns after a file has been chosen.
                    this.ShowFileDialogforBrowse(enableCancel, exportDialog);
                }

                return;
            }

            // Passes the folder and the name of the chosen file; on platforms other than WinCE,
            // GetDestinationFileNamePath ignores that name and builds one from the storage name
            // with numbering.
            destinationFileNamePath = GetDestinationFileNamePath(
                this.Storage.Name,
                Path.GetDirectoryName(saveFileDialog.FileName),
                Path.GetFileName(saveFileDialog.FileName),
                true);

            this.BackupStorage(this.Storage.Name, destinationFileNamePath);
        }

        /// <summary>
        /// PC-Peldevio, VNext
        /// </summary>
        protected void BackupDatabaseforVNext(string fileNameToDisplay)
        {
            // Without a target, nothing happens and the user is not told.
            if (SelectedTarget == null) return;

            // Internal and the editor-only targets stop here, so this path never backs them up.
            if (!IsValidTarget(this.SelectedTarget)) return;

            this.PerformBackup(fileNameToDisplay);
        }

        /// <summary>
        /// Checks if the selected target is valid in the current platform.
        /// </summary>
        protected bool IsValidTarget(Targets? target)
        {
            // A null target is treated as not valid rather than throwing.
            if (target == null) return false;

            switch (target.Value)
            {
                case Targets.UsbOrBrowse:
                case Targets.SdCard:
                case Targets.SdCardRecovery:
                case Targets.AppData:
                case Targets.SelectAtRuntime:
                    // Only these five targets pass; for example Internal, NetworkPathInTerminal,
                    // PC and PD all fall to the default and return false.
                    break;

                default:
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Triggers backup for the selected target.
        /// </summary>
        protected void PerformBackup(string fileNameToDisplay)
        {            
            // Fills SelectedPath, which is empty when the target has no path or the folder cannot
            // be created.
            GetSelectedPath(fileNameToDisplay);

            if (!string.IsNullOrEmpty(this.SelectedPath))
            {
                // Shows "<storage name>: <running backup>" for 5 time units before the copy
                // starts.
                this.UpdateNotification(this.Storage, TextsCF.RunningBackup, 5);

                // Uses the default asynchronous mode, so a storage other than the audit trail is
                // only enqueued here, and the notification below is hidden once the copy is
                // queued, not when it ends.
                BackupStorage(Storage.Name, this.SelectedPath);

                this.SelectedPath = string.Empty;

                this.TheNotificationLogic.HideNotification();
            }
        }

        /// <summary>
        /// Gets the selected path processed based on the target.
        /// </summary>
        protected void GetSelectedPath(string fileNameToDisplay)
        {
            // The switch only turns the target into a folder; the full file path is built at the
            // end of the method.
            string path;

            switch (SelectedTarget)
            {
                case Targets.Internal:
                    // An empty folder makes GetDestinationFileNamePath return empty, so
                    // PerformBackup skips Internal.
                    path = string.Empty;
                    break;
                case Targets.UsbOrBrowse:
                    path = GetExternalStoragePath(FileDirectory.OsRoot);
                    break;
                case Targets.SdCard:
                    path = GetExternalStoragePath(FileDirectory.Storage);
                    break;
                case Targets.SdCardRecovery:
                    var basePath = GetExternalStoragePath(FileDirectory.Storage);
                    // The "recovery" subfolder is added only when the SD card path is not empty;
                    // for example "S:\pkg" becomes "S:\pkg\recovery".
                    path = basePath != null && !string.IsNullOrEmpty(basePath) ? Path.Combine(basePath, "recovery") : string.Empty;
                    break;
                case Targets.AppData:
                    // Unlike the USB and SD targets, the app-data folder is used as it is, with no
                    // packages subfolder added.
                    path = FilePathLogic.GetTargetPathForFile(FileDirectory.AppData, true, null);
                    break;
                case Targets.SelectAtRuntime:
                    // Only this target passes the displayed file name to the path logic.
                    path = FilePathLogic.GetTargetPathForFile(FileDirectory.CurrentDirectory, true, fileNameToDisplay);
                    break;
                default:
                    path = string.Empty;
                    break;
            }

            this.SelectedPath = path;

            // Remove exports folder from selected path.
            if (this.SelectedPath != null &&
                this.SelectedPath.EndsWith((Path.DirectorySeparatorChar + ExportFolder), StringComparison.OrdinalIgnoreCase))
            {
                this.SelectedPath = Path.GetDirectoryName(this.SelectedPath);
            }

            // Turns the folder into a full file path; an empty folder stays empty, and on
            // non-WinCE platforms the storage name sets the file name, not the storage's file
            // name.
            this.SelectedPath = GetDestinationFileNamePath(
                this.Storage.Name,
                this.SelectedPath,
                Path.GetFileName(this.TheStorageAsLocallyHostedStorage.FileName),
                true);
        }

        /// <summary>
        /// Gets the external storage path and tries to combine with export folder.
        /// </summary>
        protected string GetExternalStoragePath(FileDirectory fileDirectory)
        {
            // Adds the application's packages folder to a non-empty external root; an empty or
            // null root is returned unchanged so callers see that there is no device.
            var externalStorageDir = FilePathLogic.GetTargetPathForFile(fileDirectory, true, null);

            return !(string.IsNullOrEmpty(externalStorageDir)) ?
                Path.Combine(externalStorageDir, GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID) :
                externalStorageDir;
        }

        protected virtual void OnCopyStorage(object sender, EventArgs e)
        {
            // The sender must be a DatabaseBackupDialog; the cast throws for any other sender.
            // Only its export path, export folder and numbering flag are used.
            var exportRootPath = (DatabaseBackupDialog)sender;

            // The folder is the dialog's export path combined with its export folder; the empty
            // file name makes GetDestinationFileNamePath create the name itself.
            string destinationFileNamePathForSelectedTarget = GetDestinationFileNamePath(
                this.Storage.Name,
                Path.Combine(exportRootPath.ExportPath, exportRootPath.ExportFolder),
                string.Empty,
                exportRootPath.IncrementFileName);

            this.BackupStorage(this.Storage.Name, destinationFileNamePathForSelectedTarget);
        }

        /// <summary>
        /// Exports a Storage to the specified path.
        /// </summary>
        /// <param name="storageName">The name of the storage to be exported.</param>
        /// <param name="destinationFileNamePath">The destination fullpath.</param>
        protected bool BackupStorage(string storageName, string destinationFileNamePath, bool isSynchronous = false)
        {
            // Synchronous backup is used when we are 
            // doing any operation within a callback from an already queued operation.
            lock (this.syncRoot)
            {
                // The return value only shows whether the backup was started: TryBackupDatabase
                // catches its own errors, so false comes only from a failure outside it, such as
                // preparing the alarm database or enqueuing.
                try
                {
                    // Runs before either branch below, so the non-volatile database is prepared
                    // even when the copy is only queued.
                    if (storageName == NonVolatileStorageName)
                    {
                        this.importExportService.Value.PrepareAlarmDatabaseForExport();
                    }

                    if (storageName == AuditTrailStorageName)
                    {
                        // The audit-trail storage is always copied at once, whatever isSynchronous
                        // says.
                        this.TryBackupDatabase(destinationFileNamePath);
                    }
                    else if (isSynchronous)
                    {
                        this.TryBackupDatabase(destinationFileNamePath);
                    }
                    else
                    {
                        // The queued lambda keeps the destination path, and OnAsyncCopyReady runs
                        // after it; the lock only covers the enqueue, not the later copy.
                        this.EnqueuedStorageOperations.EnqueueAsync(
                            query => this.TryBackupDatabase(destinationFileNamePath),
                            this.OnAsyncCopyReady);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Log.Error(ex.Message);

                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the destination file name path.
        /// </summary>
        /// <param name="storageName">The name of the storage.</param>
        /// <param name="destinationPath">Path to the destination.</param>
        /// <param name="destinationFilename">Name of the destination file.</param>
        /// <param name="incrementFileName">If true and alarm.db3 exists, alarm1.db3, alarm2.db3 is returned and so on until a new filename is found.</param>
        /// <returns>
        /// Complete filename, including the destination path.
        /// </returns>
        protected string GetDestinationFileNamePath(
            string storageName,
            string destinationPath,
            string destinationFilename,
            bool incrementFileName)
        {
            // An empty folder means there is no destination, and every caller skips or passes on
            // an empty result.
            if (string.IsNullOrEmpty(destinationPath))
            {
                return string.Empty;
            }

            // When the folder cannot be created, an empty result stops the backup before any copy
            // is tried.
            if (!FilePathLogic.CreateDirectoryIfItDoesNotExist(destinationPath))
            {
                return string.Empty;
            }

            var fileName = destinationFilename;

            // On platforms other than WinCE, the given file name is always replaced by one made
            // from the storage name and the backup file extension.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                fileName = this.GenerateFileName(destinationPath, storageName, this.TheStorageAsLocallyHostedStorage.BackupFileExtension, incrementFileName);
            }

            // GenerateFileName always gives a non-empty path for a non-empty folder, so this
            // fallback only matters on WinCE when the caller passed no file name, as OnCopyStorage
            // does.
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = this.GenerateFileName(destinationPath, storageName, this.TheStorageAsLocallyHostedStorage.FileExtension, incrementFileName);
            }

            return fileName;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Tries the backup database.
        /// </summary>
        /// <param name="backupPath">The backup path.</param>
        private void TryBackupDatabase(string backupPath)
        {
            try
            {
                // Always copies this instance's Storage, whatever storage name BackupStorage was
                // given; that is why other storages are backed up by calling BackupStorage on
                // their own service instances.
                this.Storage.Backup(backupPath);
            }
            catch (Exception ex)
            {
                // Errors are handled here and not rethrown, so BackupStorage and any queued
                // operation do not see them.
                this.HandleBackupException(ex);
            }
        }

        /// <summary>
        /// Handles the backup exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        private void HandleBackupException(Exception ex)
        {
            // Every backup error is logged; only disk-full errors also reach the user.
            Log.Error(ex.Message);

            // HRESULTs built from Win32 codes carry the code in their low 16 bits, so masking with
            // 0xFFFF lets a wrapped disk-full error match while other errors return here.
            if ((ex.HResult & 0xFFFF) != (int)SystemErrorCodes.ERROR_DISK_FULL)
            {
                return;
            }

            var notEnoughSpaceMessage = string.Empty;
            // Only the USB and SD card targets have a message; for other targets a full disk is
            // only logged.
            if (this.SelectedTarget == Targets.UsbOrBrowse)
            {
                notEnoughSpaceMessage = TextsCF.NotEnoughSpaceOnUSBMemory.GetTranslation();
            }
            else if (this.SelectedTarget == Targets.SdCard)
            {
                notEnoughSpaceMessage = TextsCF.NotEnoughSpaceOnSDCard.GetTranslation();
            }

            if (!string.IsNullOrWhiteSpace(notEnoughSpaceMessage))
            {
                this.MessageBox.Show(notEnoughSpaceMessage, TextsCF.ErrorCaption, true, null);
            }
        }

        /// <summary>
        /// Validates whether the storage we need to perform our action on exists.
        /// </summary>
        private bool StorageExists(string storageName, out IStorage storage)
        {
            // The out value is set even when the storage does not exist, so callers must check the
            // result before using it.
            storage = this.StorageCacheService.GetStorage(storageName);

            return storage.Exists();
        }

        /// <summary>
        /// Calls the method which perform the backup based on the target.
        /// </summary>
        private void PerformBackupForTargets(IEnumerable<KeyValuePair<IStorage, Action<IStorage, Targets>>> queue, string selectedTargetAsString)
        {
            // The name must match an enum member exactly, including case, or Enum.Parse throws.
            var currentTarget = (Targets)Enum.Parse(typeof(Targets), selectedTargetAsString, false);

            if (currentTarget == Targets.Internal)
            {
                // Internal skips the per-storage actions and backs up every queued storage through
                // the storage client service.
                this.StartBackupForAFileDatabaseStorage(queue.Select(x => x.Key));
                return;
            }

            foreach (var nextQueueEntry in queue)
            {
                // Storages are handled in the order they were queued; the actions ignore the
                // storage argument and use their own service's Storage.
                nextQueueEntry.Value(nextQueueEntry.Key, currentTarget);
            }
        }

        /// <summary>
        /// Calls the perform backup method based on the target of interest
        /// </summary>
        private void PerformUsbRunTimeBackup(IStorage storage, Targets target)
        {
            // Targets not listed here, such as Internal or PC, do nothing.
            switch (target)
            {
                case Targets.UsbOrBrowse:
                case Targets.AppData:
                case Targets.SelectAtRuntime:
                    // Here the cancel flag is false, so BuildBackupDialog skips its check for
                    // remote storage.
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        this.BuildBackupDialog(
                            () => new DatabaseBackupDialog(true, true),
                            false));
                    break;
                case Targets.SdCard:
                    // The SD targets pass true, so a storage that is not locally hosted gets a
                    // message and no dialog.
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        this.BuildBackupDialog(
                            () => new DatabaseBackupSdIncrementalDialog(true),
                            true));
                    break;
                case Targets.SdCardRecovery:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        this.BuildBackupDialog(
                            () => new DatabaseBackupSdDialog(true),
                            true));
                    break;
            }
        }

        /// <summary>
        /// Calls the perform backup method based on the target of interest
        /// </summary>
        private void PerformUsbAuditTrailBackup(IStorage storage, Targets target)
        {
            // Resolves the audit-trail service and gives it this SelectedTarget through a cast to
            // DatabaseBackupService, so its own path and disk-full handling use the same target.
            var auditTrail = this.auditTrailService.Value;

            ((DatabaseBackupService)auditTrail).SelectedTarget = this.SelectedTarget;

            switch (target)
            {
                case Targets.AppData:
                case Targets.UsbOrBrowse:
                case Targets.SelectAtRuntime:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                            {
                                // The factory receives an argument from the service and builds the
                                // dialog that fits the target.
                                auditTrail?.ExportAuditTrailDatabase<AuditTrailBackupDialog>(a => new AuditTrailBackupDialog(a, false));
                            });
                    break;
                case Targets.SdCard:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        {
                            auditTrail?.ExportAuditTrailDatabase<AuditTrailBackupToSdCardDialog>(a => new AuditTrailBackupToSdCardDialog(a, false));
                        });

                    break;
                case Targets.SdCardRecovery:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        {
                            auditTrail?.ExportAuditTrailDatabase<AuditTrailBackupForProjectRestoreDialog>(a => new AuditTrailBackupForProjectRestoreDialog(a, false));
                        });
                    break;
            }
        }

        /// <summary>
        /// Calls the perform backup method based on the target of interest
        /// </summary>
        private void PerformUsbNonVolatileBackup(IStorage storage, Targets target)
        {
            // The as cast gives null when the service is not a DatabaseBackupService; the target
            // is then copied so the non-volatile instance works out paths for the same device.
            var nonVolatileBackupService = this.nonVolatileService.Value as DatabaseBackupService;

            nonVolatileBackupService.SelectedTarget = this.SelectedTarget;

            switch (target)
            {
                case Targets.UsbOrBrowse:
                case Targets.AppData:
                case Targets.SelectAtRuntime:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        nonVolatileBackupService?.BuildNonVolatileBackupDialog(
                            () => new NonVolatileBackupDialog(true, true),
                            false));
                    break;
                case Targets.SdCard:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        nonVolatileBackupService?.BuildNonVolatileBackupDialog(
                            () => new NonVolatileBackupSdIncrementalDialog(true),
                            true));
                    break;
                case Targets.SdCardRecovery:
                    PeldevioApplication.InvokeSynchronized(
                        () =>
                        nonVolatileBackupService?.BuildNonVolatileBackupDialog(
                            () => new NonVolatileBackupSdDialog(true),
                            true));
                    break;
            }
        }

        /// <summary>
        /// Builds the backup dialog.
        /// </summary>
        private void BuildBackupDialog(Func<DatabaseBackupDialog> dialogBuilder, bool showCancelButton)
        {
            // The dialog is also stored in the Dialog field so OnAsyncCopyReady can reach it; the
            // using block disposes it when this method returns.
            using (Dialog = dialogBuilder())
            {
                // The translated main-database label becomes fileNameToDisplay further down, which
                // only the SelectAtRuntime path uses.
                this.BuildBackupDialog(this.Dialog, BackupDatabasesResources.MainDatabase.GetTranslation(), showCancelButton);
            }
        }

        /// <summary>
        /// Builds the backup dialog for the non volatile database.
        /// </summary>
        private void BuildNonVolatileBackupDialog(Func<DatabaseBackupDialog> dialogBuilder, bool showCancelButton)
        {
            using (Dialog = dialogBuilder())
            {
                // Same as BuildBackupDialog except for the label, which names the non-volatile
                // database.
                this.BuildBackupDialog(this.Dialog, BackupDatabasesResources.NonVolatileDatabase.GetTranslation(), showCancelButton);
            }
        }

        /// <summary>
        /// Builds the backup dialog.
        /// </summary>
        /// <param name="backupDialog">The backup dialog.</param>
        private void BuildBackupDialog(DatabaseBackupDialog backupDialog, string dbName, bool showCancelButton = false)
        {
            // The cancel flag only turns on this check for remote storage; ShowBackupDatabase
            // below always gets enableCancel as true.
            if (showCancelButton)
            {
                if (!this.Storage.IsLocallyHosted())
                {
                    MessageBox.Show(TextsCF.StorageDoesNotSupportBackup + this.Storage.Name + TextsCF.UseDataExchange);

                    return;
                }
            }

            // The dialog's display name is passed as fileNameToDisplay.
            this.ShowBackupDatabase(true, backupDialog, dbName);
        }

        /// <summary>
        /// Called when [async copy ready].
        /// </summary>
        private void OnAsyncCopyReady()
        {
            // Called after a queued copy; it does nothing when no dialog was recorded, and clears
            // the field so a later callback cannot reach the same dialog again.
            if (this.Dialog != null)
            {
                this.Dialog.OnAsyncCopyReady();
                this.Dialog = null;
            }
        }

        /// <summary>
        /// Applies the needed disk space to an export dialog and shows it.
        /// </summary>
        private void ApplyUsbConfiguration<T>(T exportDialog) where T : DatabaseBackupDialog
        {
            try
            {
                // When the size cannot be read, the error is logged and the dialog is still shown,
                // without the needed space.
                exportDialog.NeededHardDiskSpace = this.Storage.Size;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
            }

            // ShowBackupDatabase removes its copy handler after this call returns.
            exportDialog.ShowDialog();
        }

        /// <summary>
        /// Generates a filename if a file with the same filename already exists
        /// </summary>
        /// <param name="destinationPath">Path to the destination file</param>
        /// <param name="backupFilename">Name of the backup file</param>
        /// <param name="fileExtension">Extension of the file</param>
        /// <param name="incrementFileName">Should the file name be incremented, if the destination file already exists?</param>
        /// <returns>Full path to the destination file</returns>
        private string GenerateFileName(
            string destinationPath,
            string backupFilename,
            string fileExtension,
            bool incrementFileName)
        {
            var destinationFilenamePath = string.Empty;

            // A leading dot is removed so both ".db3" and "db3" give "name.db3".
            fileExtension = fileExtension.TrimStart('.');
            // ChangeExtension adds the extension to a name that has none; for example "D:\Backup"
            // and "RuntimeData" give "D:\Backup\RuntimeData.db3".
            destinationFilenamePath = Path.Combine(
                destinationPath,
                Path.ChangeExtension(backupFilename, fileExtension));

            // Without numbering, the first path is returned even if that file already exists.
            for (var i = 1; incrementFileName && File.Exists(destinationFilenamePath); i++)
            {
                // Tries "RuntimeData1.db3", then "RuntimeData2.db3", and so on, until no such file
                // exists in the folder.
                destinationFilenamePath =
                    $"{destinationPath}\\{backupFilename}{i}.{fileExtension}";
            }

            return destinationFilenamePath;
        }

        /// <summary>
        /// Triggers the backup for storages saved locally as file.
        /// </summary>
        private void StartBackupForAFileDatabaseStorage(IEnumerable<IStorage> fileStorages)
        {
            foreach (IStorage nextStorageInQueue in fileStorages)
            {
                string destinationPath;

                // Each storage gets its own "<name>: running backup" notification before its
                // internal backup.
                this.UpdateNotification(nextStorageInQueue, TextsCF.RunningBackup, 5);

                // The destination path is shown only when InternalBackup returns false and still
                // reports a path.
                if (!this.storageClientService.Value.InternalBackup(nextStorageInQueue, out destinationPath) &&
                    !string.IsNullOrEmpty(destinationPath))
                {
                    this.UpdateNotification(nextStorageInQueue, destinationPath, 5);
                }

                // Hidden after each storage, so the next one starts with a fresh message.
                this.TheNotificationLogic.HideNotification();
            }
        }

        /// <summary>
        /// Shows a notification message prefixed with the storage name.
        /// </summary>
        private void UpdateNotification(IStorage storage, string message, int timeout)
        {
            // An empty or null message is passed on without the storage-name prefix.
            var notificationText = !string.IsNullOrEmpty(message) ? storage.Name + NotificationSeparator + message : message;

            this.TheNotificationLogic.UpdateNotificationMessage(notificationText, timeout, true);
        }
        #endregion

        private bool CheckIfBackupIsEnabledInSimulationMode()
        {
            // Returns true only in simulation mode, after telling the user, so the caller can
            // stop.
            if (!PeldevioApplication.IsInvNextSimulationMode) return false;

            this.messageBoxService.Value.Show(
                                    TextsCF.NoDatabaseBackupInSimulationMode.GetTranslation(), string.Empty, true, null);

            return true;
        }

        #region IDatabaseBackupService

        void IDatabaseBackupService.BackupDatabases(bool backupAlarmLogDatabase, bool backupAuditTrailDatabase, bool backupNonVolatileDatabase, string source)
        {
            // Stops before anything is parsed or queued when running in simulation mode.
            if (this.CheckIfBackupIsEnabledInSimulationMode()) return;

            IStorage sourceStorage;

            //Creates the queue of databases to be export
            IList<KeyValuePair<IStorage, Action<IStorage, Targets>>> queue = new List<KeyValuePair<IStorage, Action<IStorage, Targets>>>();

            // Throws for a source that is not an exact Targets name, before any storage is queued.
            this.SelectedTarget = (Targets)Enum.Parse(typeof(Targets), source, false);

            //Gets runtime storage and adds to the queue
            if (backupAlarmLogDatabase &&
                this.StorageExists(RuntimeFilename, out sourceStorage))
            {
                // A runtime or non-volatile storage that does not exist is left out without any
                // message.
                queue.Add(new KeyValuePair<IStorage, Action<IStorage, Targets>>(sourceStorage, PerformUsbRunTimeBackup));
            }

            //Gets NV storage and adds to the queue
            if (backupNonVolatileDatabase &&
                this.StorageExists(NonVolatileStorageName, out sourceStorage))
            {
                queue.Add(new KeyValuePair<IStorage, Action<IStorage, Targets>>(sourceStorage, this.PerformUsbNonVolatileBackup));
            }

            //Gets AT storage and adds to the queue
            if (backupAuditTrailDatabase)
            {
                // Only a missing audit-trail storage shows an error; the other queued storages are
                // still backed up.
                if (this.StorageExists(AuditTrailStorageName, out sourceStorage))
                {
                    queue.Add(new KeyValuePair<IStorage, Action<IStorage, Targets>>(sourceStorage, this.PerformUsbAuditTrailBackup));
                }
                else
                {
                    MessageBox.Show(
                        TextsCF.AuditTrailBackUpFailedFileNotFound.GetTranslation(),
                        TextsCF.AuditTrailBackUpFailedFileNotFoundCaption.GetTranslation(),
                        PeldevioMessageBoxButtons.OK,
                        PeldevioMessageBoxIcon.Error,
                        PeldevioDialogResult.OK);
                }
            }

            //Starts the backup process
            this.PerformBackupForTargets(queue, source);
        }

        void IDatabaseBackupService.RegisterActionValidator(Func<object, object, bool> validator)
        {
            this.ActionValidator = validator;
        }

        bool IDatabaseBackupService.VerifyActionIsValidOnNewTarget(object action, object target)
        {
            // Without a validator, every action counts as valid on any target.
            return this.ActionValidator?.Invoke(action, target) ?? true;
        }

        void IDatabaseBackupService.BackupDatabase()
        {
        }

        void IDatabaseBackupService.BackupDatabaseForProjectRestore()
        {
        }

        void IDatabaseBackupService.BackupAllDatabases()
        {
        }

        /// <summary>
        /// Backs up each storage whose path is given, at once and in a fixed order: main, audit
        /// trail, non-volatile.
        /// </summary>
        bool IDatabaseBackupService.BackupDatabases(DatabaseParams backupDatabasesParams)
        {
            // all of the file paths are empty - nothing to back up
            if(string.IsNullOrEmpty(backupDatabasesParams.MainDatabaseFilepath) &&
                string.IsNullOrEmpty(backupDatabasesParams.AuditTrailDatabaseFilepath) &&
                string.IsNullOrEmpty(backupDatabasesParams.NonVolatileDatabaseFilepath))
            {
                // False when every path is empty, since there is nothing to back up.
                return false;
            }

            // A storage with no path counts as backed up, so for example a main-only request that
            // starts returns true.
            var mainBackedUp = true;
            var auditTrailBackedUp = true;
            var nonVolatileBackedUp = false;

            if (!string.IsNullOrEmpty(backupDatabasesParams.MainDatabaseFilepath))
            {
                // Runs at once because isSynchronous is true; true means the copy ran, not that
                // Storage.Backup succeeded.
                mainBackedUp = this.BackupStorage(RuntimeFilename, backupDatabasesParams.MainDatabaseFilepath, true);
            }

            if (!string.IsNullOrEmpty(backupDatabasesParams.AuditTrailDatabaseFilepath))
            {
                // Goes through the audit-trail service instance so that its Storage is the one
                // copied.
                auditTrailBackedUp = ((DatabaseBackupService)ServiceContainerCF.GetService<IAuditTrailService>()).BackupStorage(AuditTrailStorageName, backupDatabasesParams.AuditTrailDatabaseFilepath, true);
            }

            // With no non-volatile path, the result depends only on the first two.
            if (string.IsNullOrEmpty(backupDatabasesParams.NonVolatileDatabaseFilepath))
            {
                return mainBackedUp && auditTrailBackedUp;
            }

            // Goes through the non-volatile service instance, which also prepares the alarm
            // database first.
            nonVolatileBackedUp = ((DatabaseBackupService)ServiceContainerCF.GetService<INonVolatileService>()).BackupStorage(NonVolatileStorageName, backupDatabasesParams.NonVolatileDatabaseFilepath, true);

            return mainBackedUp && auditTrailBackedUp && nonVolatileBackedUp;
        }

        #endregion

        /// <summary>
        /// BackupDatabases and PerformBackupForTargets parse these members by name, so renaming one
        /// changes which source strings are accepted.
        /// </summary>
        public enum Targets
        {            
            /// <summary>
            /// Handled only by PerformBackupForTargets through internal backup; IsValidTarget
            /// rejects it.
            /// </summary>
            Internal,            
            UsbOrBrowse,            
            SdCard,            
            SdCardRecovery,            
            AppData,            
            SelectAtRuntime,
            // Named by the IDE's backup action editor; no backup here handles them.
            NetworkPathInTerminal,
            PC,
            PD
        }
    }
}
