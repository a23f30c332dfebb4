using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.DI.PlatformFactory;
using Core.Api.GlobalReference;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Common.FileLogic;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.AuditTrail;
using Peldevio.ApplicationFramework.Controls.NonVolatile;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Query;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Threading;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.NonVolatile;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Tools.StorageSelector;
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools3
{
    /// <summary>
    /// The databases backed up to the files the caller names, through the database backup service (as the
    /// database tool registers it): the main runtime database by the service itself, the non-volatile one
    /// by the non-volatile service; each backup opens as a database holding the rows written before it. A table
    /// exported to CSV by the import/export service is the file its import reads back.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class DatabaseBackupTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard backup " + Guid.NewGuid().ToString("N"));
        private readonly string backupDirectory;
        private readonly IStorageService storageService = new StorageServiceCF();
        private readonly StorageCacheService storageCache;
        private StorageCacheService backupCache;

        public DatabaseBackupTests()
        {
            backupDirectory = Path.Combine(rootDirectory, "Backup");
            Directory.CreateDirectory(backupDirectory);
            ServiceContainerCF.Instance.Clear();

            storageService.RegisterStorageProvider(new SQLiteDatabaseProvider());
            ServiceContainerCF.Instance.AddService(typeof(IStorageService), storageService);
            ServiceContainerCF.Instance.AddService(typeof(IStorageClientService), new ServiceDouble<IStorageClientService>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IScopeService), new ScopeServiceCF());
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new ServiceDouble<IPlatformFactoryService>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceCF), new ServiceDouble<IOpcClientServiceCF>().Service);
            // The project's objects (no alarm server here) and the import/export service the database tool registers beside the backup service.
            ServiceContainerCF.Instance.AddService(typeof(IGlobalReferenceService), new GlobalReferenceTool());
            ServiceContainerCF.Instance.AddService(typeof(IDatabaseImportExportService), new DatabaseImportExportServiceCF());

            storageCache = new StorageCacheService(Settings(rootDirectory));
            ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
        }

        public void Dispose()
        {
            backupCache?.Dispose();
            storageCache.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        private IStorageProviderSettings Settings(string directory)
        {
            var settings = storageService.CreateProviderSettings("SQLite Database", TargetPlatform.Windows, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = directory;
            return settings;
        }

        private static void Store(IStorage storage, string tag, string value)
        {
            var item = new NonVolatileStorableItem(tag, typeof(string).Name, value);
            storage.Scheme.EnsureTable(item);
            storage.Query.Insert(item);
        }

        [Fact]
        public void TheMainAndNonVolatileDatabasesAreBackedUpToTheNamedFiles()
        {
            IStorageCacheService cache = storageCache;
            Store(cache.GetStorage("RuntimeData"), "Main", "1");
            Store(cache.GetStorage("RuntimeData"), "Main2", "2");
            Store(cache.GetStorage("NonVolatile"), "Speed", "1250");
            ServiceContainerCF.Instance.AddService(typeof(INonVolatileService), new NonVolatileServiceCF());

            IDatabaseBackupService backupService = new DatabaseBackupService();
            Assert.True(backupService.BackupDatabases(new DatabaseParams
            {
                MainDatabaseFilepath = Path.Combine(backupDirectory, "RuntimeData.db"),
                NonVolatileDatabaseFilepath = Path.Combine(backupDirectory, "NonVolatile.db")
            }));

            backupCache = new StorageCacheService(Settings(backupDirectory));
            IStorageCacheService backups = backupCache;
            // The project's storages share the runtime's database file: each backup holds every row written before it.
            Assert.Equal(3, backups.GetStorage("RuntimeData").Query.Count(NonVolatileStorableItem.StorageTableName));
            Assert.Equal(1, backups.GetStorage("NonVolatile").Query.Count(NonVolatileStorableItem.StorageTableName,
                WhereExpression.Where(NonVolatileStorableItem.TagColumnName).IsEqualTo("Speed").And(NonVolatileStorableItem.ValueColumnName).IsEqualTo("1250")));
            // Nothing named: nothing to back up.
            Assert.False(backupService.BackupDatabases(new DatabaseParams()));
        }

        [Fact]
        public void ACacheOpenedOnTheBackupFolderLeavesTheOtherCachesStoragesInTheirOwnFolder()
        {
            backupCache = new StorageCacheService(Settings(backupDirectory));
            Store(((IStorageCacheService)storageCache).GetStorage("NonVolatile"), "Speed", "1250");

            Assert.True(File.Exists(Path.Combine(rootDirectory, "NonVolatile.db")));
            Assert.False(File.Exists(Path.Combine(backupDirectory, "NonVolatile.db")));
        }

        [Fact]
        public void ABackupToValidateIsCopiedUnderTheNameItsStorageOpens()
        {
            // What the storage client does first when the restore checks a backup's schema: copy it into a folder of its own.
            string backup = Path.Combine(backupDirectory, "Speed.db");
            File.WriteAllText(backup, string.Empty);
            string copies = Path.Combine(rootDirectory, "Check");
            typeof(StorageClientToolCF).GetMethod("CopyLocalSchemaFilesToSdCard", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { backup, copies, ".db" });

            Assert.True(File.Exists(Path.Combine(copies, "Speed.db")));
        }

        [Fact]
        public void AScheduledRestoreOfTheMainDatabaseRestoresItsBackupAtStart()
        {
            IStorageCacheService cache = storageCache;
            // The storages the storage client restores at start, before it initializes them.
            var storages = PeldevioApplication.StorageNames.Select(cache.GetStorage).ToList();
            Store(storages[0], "Main", "1");
            string backupFile = Path.Combine(backupDirectory, "Main.db");
            Assert.True(((IDatabaseBackupService)new DatabaseBackupService()).BackupDatabases(new DatabaseParams { MainDatabaseFilepath = backupFile }));
            Store(storages[0], "Main2", "2");

            // The restore the user scheduled (what the restore service saves before it ends the program).
            string scheduled = Path.Combine(PeldevioApplication.ProjectLocalAppDataFolder, "RestoreDatabaseDto.Xml");
            Directory.CreateDirectory(PeldevioApplication.ProjectLocalAppDataFolder);
            XmlTypeSerializer.Instance.Save(scheduled, new RestoreDatabaseDto { RestoreMainDatabase = true, MainDatabaseFilename = backupFile });
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new ServiceDouble<ICoreApplication>().Service);
            ServiceContainerCF.Instance.AddService(typeof(INativeAPI), new ServiceDouble<INativeAPI>().On("GetDiskClusterSize", args => 4096).Service);
            storages[0].FreeDiskSpaceFunc = path => ulong.MaxValue / 2;

            ((IDatabaseRestoreService)new DatabaseRestoreService()).CheckAndPerformUserTriggeredRestore(storages);

            Assert.False(File.Exists(scheduled));
            Assert.Equal(1, cache.GetStorage("RuntimeData").Query.Count(NonVolatileStorableItem.StorageTableName));
        }

        [Fact]
        public void TheRestoreSelectionDialogOpensWithNoFileChosenYet()
        {
            // What the restore service does when the user asks to restore: the dialog over the backup places of both databases.
            ServiceContainerCF.Instance.AddService(typeof(INativeAPI), new ServiceDouble<INativeAPI>().Service);
            var runtime = typeof(DatabaseRestoreService).Assembly;
            var paths = Activator.CreateInstance(runtime.GetType("BackupPaths"), true, true, (IStorageCacheService)storageCache);
            using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(typeof(DatabaseRestoreSelectionDialog),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { paths }, null))
            {
                // Both databases offered, no backup file picked yet: nothing to restore.
                Assert.False(dialog.Controls.Find("m_OkButton", true).Single().Enabled);
            }
        }

        [Fact]
        public void TheFileSelectorGivesThePathOfTheBackupFileChosen()
        {
            // In development the project's file storage folder, where the selector looks for backups, is the startup folder.
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new ServiceDouble<ICoreApplication>().On("get_StartupPath", args => backupDirectory).Service);
            string backupFile = Path.Combine(backupDirectory, "RuntimeData.db");
            // The form's drive images are not in this build, so it is not constructed: only its files list, holding the backup as the form lists it.
            var type = typeof(FileSelectorForm);
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            object form = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            GC.SuppressFinalize(form);
            typeof(StorageSelectorForm).GetField("_exportPath", flags).SetValue(form, string.Empty);
            using (var files = new NodeImageComboBox())
            {
                files.Items.Add(new Node("RuntimeData.db\tSize:0.00 MB\tModified:2026-12-13 14:00", NodeType.AppData, null, backupFile));
                files.SelectedIndex = 0;
                type.GetField("m_FilesComboBox", flags).SetValue(form, files);

                type.GetMethod("FilesComboBox_IndexChanged", flags).Invoke(form, new object[] { files, EventArgs.Empty });

                Assert.Equal(backupFile, type.GetProperty("SelectedFilePath", flags).GetValue(form));
            }
        }

        /// <summary>
        /// The import/export service on the panel's runtime (built for CE, as its Main says) in the folder the project
        /// directory is under, with the file logic its PlatformFactory.xml names.
        /// </summary>
        private IDatabaseImportExportService ExportService()
        {
            GlobalsBase.IsCompiledForCE = true;
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new ServiceDouble<ICoreApplication>().On("get_StartupPath", args => rootDirectory).Service);
            ServiceContainerCF.Instance.AddService(typeof(global::Storage.Threading.IScopeService), new Peldevio.ApplicationFramework.Common.Utilities.Threading.ScopeServiceCF());
            ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new ServiceDouble<IPlatformFactoryService>().On("Create", args => new FilePathLogicCF()).Service);
            return new DatabaseImportExportServiceCF(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                new Core.Utilities.Utilities.LazyCF<ISystemSettings>(() => new ServiceDouble<ISystemSettings>().Service), new Peldevio.ApplicationFramework.Common.Threading.ActionConsumer("Export"), true);
        }

        [Fact]
        public void ATableExportedToCsvIsReadBackByTheImport()
        {
            IStorageCacheService cache = storageCache;
            Store(cache.GetStorage("RuntimeData"), "Speed", "1250");
            Store(cache.GetStorage("RuntimeData"), "Level", "80");
            IDatabaseImportExportService service = ExportService();
            var exported = new System.Threading.ManualResetEvent(false);

            // As the recipe's export and import actions call the service: a name column, then the value columns.
            service.Export("RuntimeData", NonVolatileStorableItem.StorageTableName, FileDirectory.Embedded_Project_Directory, string.Empty, "Tags", string.Empty, true, true, false,
                new[] { NonVolatileStorableItem.TagColumnName, NonVolatileStorableItem.ValueColumnName }, false, false, 0, () => exported.Set());
            Assert.True(exported.WaitOne(10000));
            var import = service.CheckAndSetImportPath(new DatabaseExportParams { DatabaseName = "RuntimeData", TableName = NonVolatileStorableItem.StorageTableName,
                CSVFileDirectory = FileDirectory.Embedded_Project_Directory, GroupName = string.Empty, FileName = "Tags", Overwrite = true, DelimitedWithComma = true,
                SortedColumns = new[] { NonVolatileStorableItem.ValueColumnName } });
            var rows = service.ParseCsvFile(import);

            Assert.Equal(new[] { "Tag", "Value" }, rows[0]);
            Assert.Equal(new[] { new[] { "Level", "80" }, new[] { "Speed", "1250" } }, rows.Skip(1).OrderBy(row => row[0]));
        }

        [Fact]
        public void ATimeExportedWithoutMillisecondsShowsNone()
        {
            var stamp = new DateTime(2024, 5, 6, 7, 8, 9, 123);
            IStorage storage = ((IStorageCacheService)storageCache).GetStorage("RuntimeData");
            var entry = new AuditStorableItem("Started", new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", args => stamp).Service);
            storage.Scheme.EnsureTable(entry);
            storage.Query.Insert(entry);
            IDatabaseImportExportService service = ExportService();
            var exported = new System.Threading.ManualResetEvent(false);

            service.Export("RuntimeData", SystemTableNames.AuditTableName, FileDirectory.Embedded_Project_Directory, string.Empty, "Audit", string.Empty, true, true, false,
                new[] { SystemTableNames.AuditFields.ENERGISE_TIMESTAMP }, false, false, 0, () => exported.Set());
            Assert.True(exported.WaitOne(10000));
            var import = service.CheckAndSetImportPath(new DatabaseExportParams { DatabaseName = "RuntimeData", TableName = SystemTableNames.AuditTableName,
                CSVFileDirectory = FileDirectory.Embedded_Project_Directory, GroupName = string.Empty, FileName = "Audit", Overwrite = true, DelimitedWithComma = true,
                SortedColumns = new[] { SystemTableNames.AuditFields.ENERGISE_TIMESTAMP } });

            var format = DateTimeFormatInfo.CurrentInfo;
            Assert.Equal(stamp.ToString(format.ShortDatePattern + " " + format.LongTimePattern), File.ReadAllLines(Path.Combine(import.Path, "Audit.csv"))[1]);
        }
    }
}
