namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Specifies the result of a restore operation.
	/// </summary>
	public enum RestoreBackupResult
	{
		/// <summary>
		/// The backup was restored successfully.
		/// </summary>
		Successful,

		/// <summary>
		/// The restore operation failed because an error occurred.
		/// </summary>
		Failed,

		/// <summary>
		/// The restore operation failed because the backup does not exist.
		/// </summary>
		BackupDoesNotExist,
		/// <summary>The backup was restored successfully.</summary>
		RestoreDone = Successful,
		/// <summary>The restore operation failed because an error occurred.</summary>
		CopyFailed = Failed,
		/// <summary>The restore operation failed because the backup does not exist.</summary>
		SourceFileNotFound = BackupDoesNotExist,
		/// <summary>The backup was restored successfully.</summary>
		Success = Successful,
	}
}
