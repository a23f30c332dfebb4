using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Query;

namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Represents a data storage API.
	/// </summary>
	public interface IStorage : IDisposable
	{
		/// <summary>Gets the name of the data storage.</summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		string Name { get; }

		/// <summary>Gets the physical size of the data storage.</summary>
		long Size { get; }

		/// <summary>
		/// Gets a value indicating whether this instance supports disks.</summary>
		bool SupportsDisk { get; }

		/// <summary>
		/// Gets or sets the disk size.
		/// </summary>
		ulong DiskSize { get; set; }

		/// <summary>
		/// Gets or sets the free disk space func. Accepts filename and returns the amount of free space on the given disk.
		/// </summary>
		Func<string, ulong> FreeDiskSpaceFunc { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance supports setting page size.
		/// </summary>
		/// <value><c>true</c> if this instance supports setting page size; otherwise, <c>false</c>.</value>
		bool SupportsSettingPageSize { get; }

		/// <summary>
		/// Gets or sets the page size of the database, if the instance supports it.
		/// </summary>
		int PageSize { get; set; }

		/// <summary>
		/// Gets the flush interval.
		/// </summary>
		/// <value>The flush interval.</value>
		int FlushInterval { get; }

		/// <summary>Raised when the storage has been created.</summary>
		event EventHandler Created;

		/// <summary>Deletes the storage.</summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		void Delete();

		/// <summary>Determines whether the storage exists.</summary>
		/// <returns>True if it exists, otherwise false.</returns>
		[EditorBrowsable( EditorBrowsableState.Always )]
		bool Exists();

		/// <summary>Opens the storage.</summary>
		void Open();

		/// <summary>Closes the storage.</summary>
		void Close();

		/// <summary>Backs up the storage to the specified file.</summary>
		/// <param name="destinationFilePath">The destination file path.</param>
		[EditorBrowsable( EditorBrowsableState.Always )]
		void Backup( string destinationFilePath );

		/// <summary>Verifies the storage is correct and not corrupt.</summary>
		/// <returns>A result.</returns>
		VerificationResult Verify();

		/// <summary>Repairs the storage if needed.</summary>
		/// <returns>True if successful, else false.</returns>
		bool Repair();

		/// <summary>
		/// Determines whether the storage supports repair.
		/// </summary>
		bool SupportsRepair { get; }

		/// <summary>Cleans up the storage during a regular shutdown.</summary>
		void Cleanup();

		/// <summary>
		/// Determines whether the storage supports cleaning up on shutdown.
		/// </summary>
		bool SupportsCleanup { get; }

		/// <summary>
		/// Gets a value indicating whether a repair needs space on the root disk.
		/// </summary>
		bool RepairNeedsRootSpace { get; }

		/// <summary>
		/// Gets a value indicating whether to back up this storage at startup.
		/// </summary>
		bool BackupAtStartup { get; }

		/// <summary>Backs up the storage internally.</summary>
		/// <param name="verifyBeforeBackup">Whether to verify the storage before backing it up.</param>
		/// <returns>The result of the backup.</returns>
		BackupResult InternalBackup( bool verifyBeforeBackup );

		/// <summary>Gets the latest backup result.</summary>
		BackupResult LatestBackupResult { get; }

		/// <summary>Restores the internal backup.</summary>
		/// <returns>The result of the restore operation.</returns>
		RestoreBackupResult RestoreInternalBackup();

		/// <summary>
		/// Replaces the database with the file found in the given location.
		/// </summary>
		/// <param name="sourceLocationAndName">The location of the backup to restore.</param>
		/// <returns>A <see cref="RestoreBackupResult"/>.</returns>
		RestoreBackupResult RestoreBackup( string sourceLocationAndName );

		/// <summary>
		/// Returns whether the internal backup exists.
		/// </summary>
		/// <returns>True if the backup exists; otherwise, false.</returns>
		bool InternalBackupExists();

		/// <summary>
		/// Occurs when an error happens.
		/// </summary>
		event EventHandler<StorageErrorEventArgs> Error;

		/// <summary>
		/// Occurs when an error has been restored.
		/// </summary>
		event EventHandler<StorageErrorRestoredEventArgs> ErrorRestored;

		/// <summary>
		/// Gets a value indicating whether the storage supports upgrading the data model.
		/// </summary>
		bool SupportsUpgrade { get; }

		/// <summary>
		/// Performs an upgrade on the underlying data model.
		/// </summary>
		void Upgrade();

		#region Properties

		/// <summary>
		/// Gets the scheme object which defines interaction between the database schema and storable items.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		IStorageScheme Scheme { get; }

		/// <summary>
		/// Gets the query API used for retrieving information from storable items.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		IStorageQuery Query { get; }

		#endregion
	}
}
