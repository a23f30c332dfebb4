namespace Storage.Common
{
    /// <summary>
    /// Storage error type
    /// </summary>
    public enum StorageErrorType
    {
        /// <summary>
        /// no error
        /// </summary>
        None, 

        /// <summary>
        /// unknown error
        /// </summary>
        Unknown,

        /// <summary>
        /// database is corrupt
        /// </summary>
        Corrupt,

        /// <summary>
        /// database exceeded maximum file size
        /// </summary>
        ExceededMaxSize,

        /// <summary>
        /// system is almost out of disk space
        /// </summary>
        OutOfDiskSpace,

        /// <summary>
        /// failed to take internal backup
        /// </summary>
        FailedToBackup
    }
}
