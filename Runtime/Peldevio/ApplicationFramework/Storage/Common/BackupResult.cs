namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Specifies the result of a backup operation.
	/// </summary>
	public enum BackupResult
	{
		/// <summary>
		/// The backup succeeded.
		/// </summary>
        Ok,

		/// <summary>
		/// The backup failed.
		/// </summary>
		NotOk,

        /// <summary>
        /// The backup failed because there was an insufficient amount of disk space.
        /// </summary>
        OutOfDiskSpace,

        /// <summary>
        /// The backup failed because the maximum size specified by the user was exceeded.
        /// </summary>
        ExceededMaxSize,
        /// <summary>
        /// No backup was taken, e.g. because there was no database file to back up.
        /// </summary>
        Skipped,
        /// <summary>The backup succeeded.</summary>
        Done = Ok,
        /// <summary>The backup failed.</summary>
        Failed = NotOk,
        /// <summary>The backup succeeded.</summary>
        Success = Ok,
	}
}
