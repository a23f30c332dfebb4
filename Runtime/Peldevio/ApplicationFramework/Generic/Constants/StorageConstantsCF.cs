using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;

namespace Peldevio.ApplicationFramework.Generic.Constants
{
    /// <summary>
    /// Names of the runtime's own storages, their file extensions and the folders that database
    /// backups are written to and restored from.
    /// </summary>
    public static class StorageConstantsCF
    {
        /// <summary>
        /// The main runtime database (the name the database backup service backs up).
        /// </summary>
        public const string MainControlCollectionStorageName = "RuntimeData";

        /// <summary>
        /// The database of the non-volatile tag values.
        /// </summary>
        public const string VolatileDataDatabase = "NonVolatile";

        public const string DefaultRuntimeDatabaseExtension = SQLiteDatabaseConstantsCF.FileExtension;

        public const string DefaultRuntimeBackupExtension = SQLiteDatabaseConstantsCF.BakFileExtension;

        /// <summary>
        /// Sub folders of a backup medium that backups are written to and read from.
        /// </summary>
        public const string DefaultRuntimeBackupFolder = "Backup";

        public const string DefaultRuntimeRestoreFolder = "Restore";

        /// <summary>
        /// The first USB drive; further drives carry a number after the name.
        /// </summary>
        public const string DefaultExternalBackupFolder = @"\Hard Disk";

        public const string ExternalDataFileRestoreFolder = TerminalHelper.FirstStorageCardPath;

        public const string InternalDataFileRestoreFolder = TerminalHelper.SecondStorageCardPath + @"\" + DefaultRuntimeRestoreFolder;
    }
}
