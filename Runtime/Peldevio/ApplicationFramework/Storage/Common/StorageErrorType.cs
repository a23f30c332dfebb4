namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>Describes the type of error raised by the Storage.</summary>
	public enum StorageErrorType
	{
		/// <summary>No error.</summary>
		None,

		/// <summary>An unknown error.</summary>
		Unknown,

		/// <summary>The database found is corrupt.</summary>
		Corrupt,

        /// <summary>The data caused the storage to exceed the maximum size.</summary>
        ExceededMaxSize,

		/// <summary>Out of disk space.</summary>
		OutOfDiskSpace,

		/// <summary>
		/// Failed to backup. 
		/// This response implies that the database is readable but could not be backed up.
		/// </summary>
		FailedToBackup,
		/// <summary>No error.</summary>
		NoError = None,
		/// <summary>The data caused the storage to exceed the maximum size.</summary>
		MaxSizeExceededError = ExceededMaxSize,
		/// <summary>Out of disk space.</summary>
		InsufficientSizeError = OutOfDiskSpace,
		/// <summary>The verification before a backup found the database corrupt.</summary>
		VerifyDatabaseError = Corrupt,
		/// <summary>An exception was thrown while the database was accessed.</summary>
		Exception = Unknown,
		/// <summary>A statement could not be executed on the database.</summary>
		DataAccessFailure = Unknown,
		/// <summary>The storage failed for a reason not known, e.g. when it was opened.</summary>
		FailedToInitialize = Unknown,
		/// <summary>The database was found corrupt while it runs.</summary>
		FailedWhenRunning = Corrupt,
		/// <summary>The data caused the storage to exceed the maximum size.</summary>
		MaximumSizeExceeded = ExceededMaxSize,
		/// <summary>The database is readable but could not be backed up.</summary>
		BackupFailed = FailedToBackup
	}
}
