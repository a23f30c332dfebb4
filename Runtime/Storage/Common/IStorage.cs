using System;
using System.ComponentModel;
using Storage.Query;

namespace Storage.Common
{
    /// <summary>
    /// Storage interface
    /// </summary>
    public interface IStorage : IDisposable
    {
        /// <summary>
        /// The storage name
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        string Name { get; }

        /// <summary>
        /// The size in bytes of the storage
        /// </summary>
        long Size { get; }

        /// <summary>
        /// the storage supports dealing with the disk
        /// </summary>
        bool SupportsDisk { get; }

        /// <summary>
        /// the disksize
        /// </summary>
        ulong DiskSize { get; set; }

        /// <summary>
        /// function to get the free disk space (if provided)
        /// </summary>
        Func<string, ulong> FreeDiskSpaceFunc { get; set; }

        /// <summary>
        /// the storage supports setting the page size
        /// </summary>
        bool SupportsSettingPageSize { get; }

        /// <summary>
        /// set the size in bytes per page
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// the delay in ms if the storage will be flushed.
        /// </summary>
        int FlushInterval { get; }

        /// <summary>
        /// event when the storage created a new database file.
        /// </summary>
        event EventHandler Created;

        /// <summary>
        /// close and delete the storage
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete();

        /// <summary>
        /// check if the storage exists
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool Exists();

        /// <summary>
        /// Open the storage
        /// </summary>
        void Open();

        /// <summary>
        /// Close the storage
        /// </summary>
        void Close();

        /// <summary>
        /// Explicit backup to a file path
        /// </summary>
        /// <param name="destinationFilePath">the backup file path </param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Backup(string destinationFilePath);

        /// <summary>
        /// verify the database integrity
        /// </summary>
        /// <returns></returns>
        VerificationResult Verify();

        /// <summary>
        /// repair database 
        /// </summary>
        /// <returns>success .. sometimes repair does not work, but upgrade does.. Thus the ability to try both.</returns>
        bool Repair();

        /// <summary>
        /// Supports repairing database.
        /// </summary>
        bool SupportsRepair { get; }

        /// <summary>
        /// Cleanup database
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Supports vacuum database
        /// </summary>
        bool SupportsCleanup { get; }

        /// <summary>
        /// Request that repair needs root like space (often during repair).
        /// The file needs to be fully rebuild, thus a twice the space is needed.
        /// </summary>
        bool RepairNeedsRootSpace { get; }
        /// <summary>
        /// Provide internal storage backup at database startup
        /// </summary>
        bool BackupAtStartup { get; }

        /// <summary>
        /// Internal backup
        /// </summary>
        /// <param name="verifyBeforeBackup">Optional flag to perform verification before backup. Default is true. No backup is taken if database is corrupt. </param>
        /// <returns>The result</returns>
        BackupResult InternalBackup(bool verifyBeforeBackup);

        /// <summary>
        /// The result of previous backup
        /// </summary>
        BackupResult LatestBackupResult { get; }

        /// <summary>
        /// Internal restore
        /// </summary>
        RestoreBackupResult RestoreInternalBackup();

        /// <summary>
        /// Provide restore backup capabilities
        /// </summary>
        /// <param name="sourceLocationAndName">the location filename of the backup</param>
        /// <returns>the success</returns>
        RestoreBackupResult RestoreBackup(string sourceLocationAndName);

        /// <summary>
        /// Check if internal backup exists.
        /// </summary>
        /// <returns>exists return true</returns>
        bool InternalBackupExists();


        /// <summary>
        /// Event thrown when an error as occurred in the database
        /// </summary>
        event EventHandler<StorageErrorEventArgs> Error;

        /// <summary>
        /// Event throw when an attempt on a restore was working again.
        /// </summary>
        event EventHandler<StorageErrorRestoredEventArgs> ErrorRestored;

        /// <summary>
        /// Check if the storage supports upgrading
        /// </summary>
        bool SupportsUpgrade { get; }

        /// <summary>
        /// Upgrade it from a possible version to new version
        /// </summary>
        void Upgrade();

        #region Scheme and Query

        /// <summary>
        /// Storage scheme to work on definition of the database
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        IStorageScheme Scheme { get; }

        /// <summary>
        /// Storage query for inserting, updating and selecting from the database
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        IStorageQuery Query { get; }
        #endregion
    }
}
