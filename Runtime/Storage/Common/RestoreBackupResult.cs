namespace Storage.Common
{
    /// <summary>
    /// Outcome of RestoreInternalBackup and RestoreBackup; BackupDoesNotExist is kept apart from
    /// Failed.
    /// </summary>
    public enum RestoreBackupResult
    {
        /// <summary>
        /// Restore successful
        /// </summary>
        Successful,

        /// <summary>
        /// Restore failed
        /// </summary>
        Failed,
        
        /// <summary>
        /// Backup file did not exist.
        /// </summary>
        BackupDoesNotExist
    }
}
