/*
 * Records audit entries (actions, messages and data item value changes) in a storage table and
 * manages how that storage grows and gets exported. Each log call first passes ShouldLog, builds
 * an AuditStorableItem, then queues or directly runs LogItemInDatabase. That method periodically
 * measures storage size through TrimStorageIfNecessary, then inserts a row or, once cyclic logging
 * has reached the maximum size, overwrites existing rows in a ring. Size thresholds drive three
 * flags whose setters show or hide a notification, open the export flow, or start ring
 * overwriting. Exporting backs up the storage file, then deletes and recreates it, resetting every
 * flag and ring counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.AuditTrail;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.StorageSelector;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// Implements the audit service on top of DatabaseBackupService, which supplies Storage,
    /// BackupStorage and the backup dialog plumbing used by the export paths.
    /// </summary>
    public class AuditTrailServiceCF : DatabaseBackupService, IAuditTrailService, INotifyPropertyChanged
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (AuditTrailServiceCF));

        private const string databaseExtension = ".db";
        private const string defaultExportFolderName = "Exports";
        private const string defaultAppDataFolder = "AppData";
        private const string AuditStorageName = "AuditTrail";
        /// <summary>
        /// Table that every query, count and select in this class targets.
        /// </summary>
        private const string AuditItemsTableName = SystemTableNames.AuditTableName;

        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;
        private IAuditTrail auditTrail;
        private NotificationLogic notificationLogic;

        /// <summary>
        /// Tracks the lower threshold (CyclicTrimStartPercentage): while true and cyclic logging is
        /// off, a notification stays visible.
        /// </summary>
        private bool db90PercentWarningShown;
        /// <summary>
        /// Tracks the upper threshold (CyclicTrimStopPercentage): while true and cyclic logging is
        /// off, new items are dropped and an export is requested.
        /// </summary>
        private bool db80PercentWarningShown;
        /// <summary>
        /// True once cyclic logging has reached the full configured size, switching InsertItem from
        /// inserting to replacing rows.
        /// </summary>
        private bool cyclicLoggingFull;
        /// <summary>
        /// Runtime on/off switch for logging, set through LoggingEnabled; it only takes effect
        /// while an AuditTrail is assigned.
        /// </summary>
        private bool enableCyclicLogging = true;
        /// <summary>
        /// Ring position: the overwrite key most recently used by InsertItem, wrapping back to 1
        /// after itemCountAtStart.
        /// </summary>
        private long itemCount;
        /// <summary>
        /// Row count captured when the storage first became full; zero means the ring has not been
        /// initialized yet.
        /// </summary>
        private long itemCountAtStart;
        /// <summary>
        /// Sort preference that is only stored here and returned through the interface; null by
        /// default.
        /// </summary>
        private bool? sortOnOldestTimeStampFirst = null;

        private readonly long cyclicTrimStartPercentage = 80;
        private readonly long cyclicTrimStopPercentage = 90;
        private int logItemsCounter;
        /// <summary>
        /// Size checks run only once per this many logged items plus one, keeping the cost of
        /// reading Storage.Size off most log calls.
        /// </summary>
        private readonly int logItemsCounterResetLimit = 100;
        private readonly bool enqueueEnabled;

        private readonly IFilePathLogic filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();

        private delegate void ShowExportDelegate(bool enableCancel);

        /// <summary>
        /// enqueueEnabled chooses between queued writes through EnqueuedStorageOperations and
        /// synchronous writes on the caller's thread.
        /// </summary>
        public AuditTrailServiceCF(bool enqueueEnabled = true)
        {
            this.notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            // Starting above the reset limit makes the first logged item trigger a size check
            // immediately instead of after 100 items.
            LogItemsCounter = 100;
            this.enqueueEnabled = enqueueEnabled;
        }

        protected override string StorageName => AuditStorageName;

        public bool? SortOnOldestTimeStampFirst
        {
            get => sortOnOldestTimeStampFirst;
            set => sortOnOldestTimeStampFirst = value;
        }

        protected IAuditTrail AuditTrail
        {
            get => auditTrail;
            // Assigning a new trail ensures the audit table exists and raises a change for
            // LoggingEnabled when the assignment flips it, e.g. from null to a trail while the
            // runtime switch is on.
            set
            {
                // Re-assigning the same instance is a no-op, so the table check and change
                // notification run only on a real change.
                if (ReferenceEquals(auditTrail, value)) return;

                bool wasEnabled = LoggingEnabled;
                
                auditTrail = value; 
                EnsureStorageScheme();
                
                if (wasEnabled != LoggingEnabled)
                {
                    notifyPropertyChangedHelper.FirePropertyChanged("LoggingEnabled");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    notifyPropertyChangedHelper.FirePropertyChanged(nameof(LoggingEnabled));
                }
            }
        }

        private long CyclicTrimStartPercentage => cyclicTrimStartPercentage;

        private long CyclicTrimStopPercentage => cyclicTrimStopPercentage;

        private int LogItemsCounter
        {
            get => logItemsCounter;
            set => logItemsCounter = value;
        }

        private int LogItemsCounterResetLimit => logItemsCounterResetLimit;

        private bool LoggingEnabled
        {
            // Both conditions are needed: the switch alone cannot enable logging without a
            // configured trail, and the setter never touches the trail.
            get => AuditTrail != null && enableCyclicLogging;
            set => enableCyclicLogging = value;
        }

        private bool EnableEnqueue => enqueueEnabled;

        /// <summary>
        /// Created lazily with no image on first use, so no notification window exists until a
        /// threshold is crossed.
        /// </summary>
        private NotificationLogic NotificationLogic => notificationLogic ?? (notificationLogic = new NotificationLogic((Bitmap)null));

        /// <summary>
        /// AuditTrail.MaxSize is in megabytes; with MaxSize 10 this is 10 * 1048576 * 80 / 100 =
        /// 8388608 bytes. Multiplying before dividing keeps the integer result exact.
        /// </summary>
        private long Trim80PercentBytes => (AuditTrail.MaxSize * 1024 * 1024 * CyclicTrimStartPercentage / 100);

        /// <summary>
        /// Same calculation at 90 percent: MaxSize 10 gives 9437184 bytes.
        /// </summary>
        private long Trim90PercentBytes => (AuditTrail.MaxSize * 1024 * 1024 * CyclicTrimStopPercentage / 100);

        private long DatabaseMaxSizeBytes => (AuditTrail.MaxSize * 1024 * 1024);
        
        private bool DbPercentWarningShown
        {
            get => db90PercentWarningShown;

            // Acts only on a change, so repeated size checks do not re-show or re-hide the
            // notification.
            set
            {
                if (db90PercentWarningShown == value)
                {
                    return;
                }

                db90PercentWarningShown = value;
                
                if (value && !AuditTrail.CyclicLogging)
                {

                    NotificationLogic.ShowNotification(Resources.Texts.TextsCF.NotificationWindowAuditTrailMaxWarning.GetTranslation());

                }

                // With cyclic logging the notification is hidden even when the threshold is
                // crossed, since old rows will be overwritten rather than filling the storage.
                if (!value || AuditTrail.CyclicLogging)
                {
                    NotificationLogic.HideNotification();
                }
            }
        }

        private bool Db80PercentWarningShown
        {
            get => db80PercentWarningShown;

            // On a change to true without cyclic logging, opens the export dialog with cancel
            // disabled through PeldevioApplication.InvokeSynchronized; LogItemInDatabase meanwhile
            // stops writing.
            set
            {
                if (db80PercentWarningShown == value)
                {
                    return;
                }

                db80PercentWarningShown = value;

                if (value && !AuditTrail.CyclicLogging)
                {
                    PeldevioApplication.InvokeSynchronized(new ShowExportDelegate(ShowExportDialog), new object[] { false });
                }
            }
        }

        private bool DbMaxSizeWarningShown
        {
            get => cyclicLoggingFull;
            // Setting true initializes the ring once: it stores the current row count and the
            // highest Id, read with a descending Id sort and top 1. With 500 rows and highest Id
            // 500, the next InsertItem moves itemCount to 501, which exceeds 500 and wraps to
            // overwrite key 1.
            set
            {
                if (value)
                {
                    // Skipped after initialization so later true assignments keep the current ring
                    // position; DeleteExportedFile resets this to zero.
                    if (itemCountAtStart == 0)
                    {
                        itemCountAtStart = Storage.Query.Count(tableName: AuditItemsTableName);
                        
                        itemCount = Storage.Query.Select(reader =>
                                                               {
                                                                   reader.Read();
                                                                   return Convert.ToInt64(value: reader[i: 0]);
                                                               }, tableName: AuditItemsTableName, columns: new[] { AuditItemQualifiedColumnNames.Id }, top: 1,
                            sortColumns: new[] { new SortColumn(columnName: AuditItemTableColumns.Id, direction: ListSortDirection.Descending) });
                    }
                }

                if (cyclicLoggingFull == value)
                {
                    return;
                }

                cyclicLoggingFull = value;
            }
        }

        /// <summary>
        /// Returns false when no trail is configured; otherwise an action is enabled unless its
        /// name appears in the trail's suppressed list.
        /// </summary>
        public bool IsLogActionEnabled(string action)
        {
            if (AuditTrail == null)
            {
                return false;
            }
            return !AuditTrail.SuppressedLogActionNameList.Contains(action);
        }

        /// <summary>
        /// Builds a single message line such as objectName ObjMotor, eventName Click, action Start,
        /// actionObjectName M1, actionInstanceName A giving Motor Click 'Start' 'M1' 'A', then logs
        /// it under the current user.
        /// </summary>
        protected virtual void LogAction(string objectName, string eventName, string action, string actionObjectName, string actionInstanceName, string description)
        {
            LogMessage(string.Format(CultureInfo.InvariantCulture, "{0} {1} '{2}' '{3}' '{4}'", RemoveObjectNameNotStartingWithObj(objectName), eventName, action, actionObjectName, actionInstanceName), description);
        }

        protected virtual void LogAction(string objectName, string eventName, string action, string actionObjectName, string description)
        {
            LogMessage(string.Format(CultureInfo.InvariantCulture, "{0} {1} '{2}' '{3}'", RemoveObjectNameNotStartingWithObj(objectName), eventName, action, actionObjectName), description);
        }

        protected virtual void LogMessage(string message, string description)
        {
            // The user name is resolved here on the caller's thread, before any queuing, so a
            // queued item records the user current at call time.
            LogMessage(message, description, GetUserName());
        }

        protected virtual void LogMessage(string message, string description, string userName)
        {
            // Checked before the item is built, so design mode or disabled logging costs nothing
            // further.
            if (!ShouldLog())
            {
                return;
            }

            AuditStorableItem item = new AuditStorableItem(message);

            if (EnableEnqueue)
            {
                // The queued action ignores the query argument it receives and writes through this
                // service's own Storage; the size check and insert happen when the queue runs the
                // action.
                EnqueuedStorageOperations.EnqueueAsync(actionToDo: (storageQuery) => LogItemInDatabase(item, description, userName));
            }
            else
            {
                LogItemInDatabase(item, description,  userName);
            }
        }

        protected virtual void LogDataItemChanged(string dataItemName, VariantValue valueBefore, VariantValue valueAfter)
        {
            LogDataItemChanged(dataItemName, string.Empty, valueBefore, valueAfter);
        }

        /// <summary>
        /// Unlike LogMessage, the user name for value changes is read inside LogItemInDatabase,
        /// i.e. when the write actually runs, which may be later when enqueuing is enabled.
        /// </summary>
        protected virtual void LogDataItemChanged(string dataItemName, string description, VariantValue valueBefore, VariantValue valueAfter)
        {
            if (!ShouldLog())
            {
                return;
            }
                
            AuditStorableItem item = new AuditStorableItem(dataItemName);

            if (EnableEnqueue)
            {
                EnqueuedStorageOperations.EnqueueAsync(actionToDo:(storageQuery) => LogItemInDatabase(item, description, valueBefore, valueAfter));
            }
            else
            {
                LogItemInDatabase(item, description, valueBefore, valueAfter);
            }
        }

        /// <summary>
        /// The factory receives enableCancel and builds the dialog, which is always disposed
        /// afterwards; in simulation mode only a message box appears and the factory is never
        /// called.
        /// </summary>
        protected virtual void ShowExportDialog<T>(bool enableCancel, Func<bool, T> factory)
            where T : class, IDisposable
        {
            if (ShowSimulationTestDialogMessageBox()) return;

            var dlg = factory(arg: enableCancel);
            try
            {
                ShowBackupDatabase(enableCancel, exportDialog:(DatabaseBackupDialog)(object)dlg, fileNameToDisplay: BackupDatabasesResources.AuditTrailDatabase.GetTranslation());
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                }
            }
        }

        /// <summary>
        /// Prefers the configured backup path and only falls back to the interactive storage
        /// selector when that path is empty. The export goes into an AuditTrail subfolder with a
        /// file name starting with the timestamp column name and an increment, then the storage is
        /// deleted and recreated.
        /// </summary>
        protected virtual void ShowExportDialog(bool enableCancel)
        {
            string customDgvExportFilename = AuditTrailTableColumns.Timestamp + "_";

            string CollectPathValid = GetExportPath(filePathLogic.GetTargetPathForFile(FileDirectory.BackupPath)) ?? GetExportPath(GetAuditTrailDBExportPathFromStorageSelector());
            
            if (string.IsNullOrEmpty(CollectPathValid))
            {
                // With cancel disabled the user cannot skip the export, so the message is shown
                // and the method calls itself to ask again.
                if (!enableCancel)
                {
                    MessageBox?.Show(Resources.Texts.TextsCF.AuditTrailCannotChooseCancel.GetTranslation(), Resources.Texts.TextsCF.AuditTrailCannotChooseCancelHeader.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
                    ShowExportDialog(enableCancel);
                }
                return;
            }
            
            ExportAuditTrailDatabase(Path.Combine(CollectPathValid, AuditStorageName), customDgvExportFilename, true);
        }

        /// <summary>
        /// Appends the backup folder name unless the path already ends with it, e.g. D:\Data
        /// becomes D:\Data plus that folder; an empty or null path yields null so callers can chain
        /// with ??.
        /// </summary>
        protected string GetExportPath(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return path.EndsWith(BackupDatabasesResources.BackupFolderName.GetTranslation()) ? path : Path.Combine(path, BackupDatabasesResources.BackupFolderName.GetTranslation());
            }
            return null;
        }

        protected string GetAuditTrailDBExportPathFromStorageSelector()
        {
            string AppDataPathDirectory = filePathLogic.GetSourcePathForFile(FileDirectory.AppDataPath);
            // Cuts the path at the last occurrence of AppData, keeping only its parent directory
            // as the selector's starting location.
            AppDataPathDirectory = AppDataPathDirectory?.Substring(startIndex: 0, length: AppDataPathDirectory.LastIndexOf(value: defaultAppDataFolder)); 
            
            StorageSelectorForm selectStorageForm = new StorageSelectorForm(AppDataPathDirectory, BackupDatabasesResources.AuditTrailDatabase.GetTranslation())
            {
                StartPosition = FormStartPosition.CenterScreen,
                TopMost = true,
                ShowInTaskbar = false
            };
            selectStorageForm.BringToFront();
            selectStorageForm.CenterOnScreen();

            string CollectPathOutput;
            // Repeats the dialog until a non-empty path is returned; cancelling shows the
            // cannot-cancel message and reopens the selector. Choosing the no-folder-selected
            // entry falls back to the AppData parent directory.
            do
            {
                CollectPathOutput = selectStorageForm.ShowDialogWithActiveWindowOwner() == DialogResult.OK ? selectStorageForm.ExportPath == Resources.Texts.TextsCF.NoFolderSelected.GetTranslation() ? AppDataPathDirectory : selectStorageForm.ExportPath : null;

                if (string.IsNullOrEmpty(CollectPathOutput))
                {
                    MessageBox?.Show(Resources.Texts.TextsCF.AuditTrailCannotChooseCancel.GetTranslation(), Resources.Texts.TextsCF.AuditTrailCannotChooseCancelHeader.GetTranslation(), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
                }
            } while (string.IsNullOrEmpty(CollectPathOutput));

            return CollectPathOutput;
        }

        /// <summary>
        /// Called by the base backup flow with the DatabaseBackupDialog as sender; exports to its
        /// chosen folder with no extra file name prefix, honoring its increment setting.
        /// </summary>
        protected override void OnCopyStorage(object sender, EventArgs e)
        {
            DatabaseBackupDialog dialog = (DatabaseBackupDialog) sender;
            ExportAuditTrailDatabase(Path.Combine(dialog.ExportPath, dialog.ExportFolder), string.Empty, dialog.IncrementFileName);
        }

        /// <summary>
        /// Backup and delete happen together, so every export empties the audit storage afterwards.
        /// </summary>
        protected void ExportAuditTrailDatabase(string destinationPath, string destinationFilename, bool incrementFileName)
        {
            IStorage storage = StorageCacheService.GetStorage(AuditStorageName);

            BackupStorage(storage.Name, destinationPath, destinationFilename, incrementFileName);
            DeleteExportedFile(storage);
        }

        private static string GetUserName()
        {
            ISecurityServiceCF securityService = ServiceContainerCF.GetService<ISecurityServiceCF>();

            if (string.IsNullOrEmpty(securityService.CurrentUser))
            {
                return Resources.Texts.TextsCF.NoUserDBString.GetTranslation();
            }

            return securityService.CurrentUser;
        }

        /// <summary>
        /// Order matters: the storage is deleted first, then all threshold flags and ring counters
        /// are cleared so the next size check starts fresh, and finally the table is recreated.
        /// Clearing DbPercentWarningShown hides any visible notification; clearing
        /// Db80PercentWarningShown does not reopen the dialog.
        /// </summary>
        private void DeleteExportedFile(IStorage storage)
        {
            storage.Delete();
            Db80PercentWarningShown = false;
            itemCountAtStart = 0;
            itemCount = 0;
            DbMaxSizeWarningShown = false;
            DbPercentWarningShown = false;
            EnsureStorageScheme();
        }

        private void EnsureStorageScheme()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // An item with an empty message serves only as the schema template for the table.
            Storage.Scheme.EnsureTable(item: new AuditStorableItem(message: string.Empty));
        }

        private void LogItemInDatabase(AuditStorableItem item, string description, string userName)
        {
            // Runs before the drop check so a size check can update the flags that decide whether
            // this very item is written.
            TrimStorageIfNecessary();

            // Above the upper threshold without cyclic logging the item is discarded until an
            // export empties the storage.
            if (Db80PercentWarningShown && !AuditTrail.CyclicLogging)
            {
                return;
            }

            if (string.IsNullOrEmpty(userName))
            {
                userName = Resources.Texts.TextsCF.NoUserDBString.GetTranslation();
            }

            item.UserName = userName;

            item.Description = description;

            InsertItem(item);
        }

        private void InsertItem(AuditStorableItem item)
        {
            // In ring mode existing rows are replaced in turn instead of growing the storage
            // further.
            if (DbMaxSizeWarningShown)
            {
                // Replace an existing row
                itemCount++;

                if (itemCount > itemCountAtStart)
                {
                    itemCount = 1;
                }

                StorableOverwriteItem overWrite = new StorableOverwriteItem(storableItem: item, overwriteKey: itemCount, overwritePrimaryKey: false);
                // Replaces the row matching overwrite key itemCount; overwritePrimaryKey false is
                // passed as is.
                Storage.Query.Replace(items: new[] { overWrite });
            }
            else
            {
                // Insert a new row
                Storage.Query.Insert(items: item);
            }
        }

        /// <summary>
        /// Strips a leading Obj prefix, e.g. ObjPump1 becomes Pump1; other names are returned
        /// unchanged.
        /// </summary>
        private string RemoveObjectNameNotStartingWithObj(string objectName)
        {
            if (objectName.StartsWith(value: "Obj"))
            {
                return objectName.Substring(startIndex: "Obj".Length);
            }

            return objectName;
        }

        /// <summary>
        /// Returns true after informing the user when simulation mode forbids backups, letting
        /// callers abort the export.
        /// </summary>
        private bool ShowSimulationTestDialogMessageBox()
        {
            if (!PeldevioApplication.IsInvNextSimulationMode)
            {
                return false;
            }

            MessageBox?.Show(Resources.Texts.TextsCF.NoBackUpOfAuditTrailDatabaseInSimulationMode.GetTranslation());

            return true;
        }

        private void BackupStorage(string storageName, string destinationPath, string destinationFilename, bool incrementFileName)
        {
            // Resolves the final file name in the base class from the folder, prefix and increment
            // setting, then backs up without the base class's own option passed as false.
            string destinationFileNamePath = GetDestinationFileNamePath(storageName, destinationPath, destinationFilename, incrementFileName);
            BackupStorage(storageName, destinationFileNamePath, false);
        }

        private void LogItemInDatabase(AuditStorableItem item, string description, VariantValue valueBefore, VariantValue valueAfter)
        {
            TrimStorageIfNecessary();

            if (Db80PercentWarningShown && !AuditTrail.CyclicLogging)
            {
                return;
            }
            
            item.UserName = GetUserName();
            // Values are stored as text through their Value's ToString, so the stored form depends
            // on each value's type.
            item.ValueAfter = valueAfter.Value.ToString();
            item.ValueBefore = valueBefore.Value.ToString();
            item.Description = description;

            InsertItem(item);
        }

        /// <summary>
        /// Counter sequence: calls raise it to 1 through 100 and return early; the 101st resets it
        /// to 0 and measures the size. Every failure during the check is logged and swallowed, so a
        /// logging call never fails because of it.
        /// </summary>
        private void TrimStorageIfNecessary()
        {
            LogItemsCounter++;

            if (LogItemsCounter <= LogItemsCounterResetLimit)
            {
                return;
            }

            LogItemsCounter = 0;
            
            try
            {
                long AuditTrailDBsizeInBytes = Storage.Size;

                // Show the warning notification when the 80% limit is reached
                DbPercentWarningShown = AuditTrailDBsizeInBytes >= Trim80PercentBytes;

                // Ask for an export when the 90% limit is reached
                Db80PercentWarningShown = AuditTrailDBsizeInBytes >= Trim90PercentBytes;

                // Without cyclic logging the ring flag is never set, so InsertItem keeps inserting
                // until LogItemInDatabase starts dropping items.
                if (!AuditTrail.CyclicLogging)
                {
                    return;
                }
                // Once ring mode is active above the upper threshold, the full-size flag is left
                // set instead of being re-evaluated.
                if (Db80PercentWarningShown && DbMaxSizeWarningShown)
                {
                    return;
                }

                // With cyclic logging, older rows are overwritten once the max size has been reached
                DbMaxSizeWarningShown = AuditTrailDBsizeInBytes >= DatabaseMaxSizeBytes;
            }
            catch (Exception exception)
            {
                log.Error(exception.Message, exception);
            }
        }

        private bool ShouldLog()
        {
            return !PeldevioDesignerProperties.IsInDesignMode && LoggingEnabled;
        }

        /// <summary>
        /// Returns null rather than an empty list in design mode, without a trail, or when reading
        /// fails with StorageReaderException, so callers must handle null; other exceptions
        /// propagate.
        /// </summary>
        private IList<IAuditStorableItem> GetLogItems()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return null;
            }

            if (auditTrail == null)
            {
                return null;
            }

            try
            {
                // Reads every row of the audit table, with no filter or sort.
                return Storage.Query.Select(callback:AuditStorableItem.Create, tableName:AuditItemsTableName).Cast<IAuditStorableItem>().ToList();
            }
            catch (StorageReaderException exception)
            {
                log.Error(exception.Message, exception);
                return null;
            }
        }

        /// <summary>
        /// A locally hosted storage goes through the interactive export dialog and is emptied
        /// afterwards. Otherwise, unless in simulation mode, a backup is written using the storage
        /// name plus the current UTC ticks, giving each backup a distinct name, and the storage is
        /// kept.
        /// </summary>
        private void ExportAuditTrailDatabase<T>(Func<bool, T> factory)
            where T:class, IDisposable
        {
            if (Storage.IsLocallyHosted())
            {
                ShowExportDialog(true, factory);
                return;
            }

            if (ShowSimulationTestDialogMessageBox())
            {
                return;
            }

            BackupStorage(Storage.Name, Storage.Name + "_" + DateTime.UtcNow.Ticks, false);
        }

        #region IAuditTraceService Members

        /// <summary>
        /// Explicit interface members below only forward to the class members; DebuggerStepThrough
        /// makes the debugger step over these wrappers.
        /// </summary>
        IAuditTrail IAuditTrailService.AuditTrail
        {
            [DebuggerStepThrough]
            get { return AuditTrail; }
            [DebuggerStepThrough]
            set { AuditTrail = value; }
        }

        bool IAuditTrailService.LoggingEnabled
        {
            [DebuggerStepThrough]
            get { return LoggingEnabled; }
            [DebuggerStepThrough]
            set { LoggingEnabled = value; }
        }

        bool? IAuditTrailService.SortOnOldestTimeStampFirst
        {
            [DebuggerStepThrough]
            get { return SortOnOldestTimeStampFirst; }
            [DebuggerStepThrough]
            set { SortOnOldestTimeStampFirst = value; }
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogAction(string objectName, string objectType, string action, string actionObjectName, string actionInstanceName, string description)
        {
            LogAction(objectName, objectType, action, actionObjectName, actionInstanceName, description);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogAction(string objectName, string objectType, string action, string actionObjectName, string actionInstanceName)
        {
            LogAction(objectName, objectType, action, actionObjectName, actionInstanceName);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogAction(string objectName, string eventName, string action, string actionObjectName)
        {
            // Forwards to the five-argument overload with an empty description.
            LogAction(objectName, eventName, action, actionObjectName, string.Empty);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogMessage(string message)
        {
            // A message without description is stored with an empty description.
            LogMessage(message, string.Empty);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogMessage(string message, string description)
        {
            LogMessage(message, description);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogMessage(string message, string description, string userName)
        {
            LogMessage(message, description, userName);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogDataItemChanged(string dataItemName, VariantValue valueBefore, VariantValue valueAfter)
        {
            LogDataItemChanged(dataItemName, valueBefore, valueAfter);
        }

        [DebuggerStepThrough]
        void IAuditTrailService.LogDataItemChanged(string dataItemName, string description, VariantValue valueBefore, VariantValue valueAfter)
        {
            LogDataItemChanged(dataItemName, description, valueBefore, valueAfter);
        }

        [DebuggerStepThrough]
        IList<IAuditStorableItem> IAuditTrailService.GetLogItems()
        {
            return GetLogItems();
        }

        [DebuggerStepThrough]
        void IAuditTrailService.ExportAuditTrailDatabase<T>(Func<bool, T> factory)
        {
            ExportAuditTrailDatabase<T>(factory);
        }

        void IAuditTrailService.ExportAuditTrailDatabase()
        {
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Subscriptions are held by the helper, which raises the change events passed to
        /// FirePropertyChanged from the AuditTrail setter.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => notifyPropertyChangedHelper.PropertyChanged += value;
            remove => notifyPropertyChangedHelper.PropertyChanged -= value;
        }
        #endregion
    }
}
