#define CODE_ANALYSIS

using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

using Peldevio.ApplicationFramework.Storage.Common;
using Storage.Providers.CommonDatabase;
using Storage.Providers.SQLiteDatabase;

/// <summary>
/// Implementation of a database manager that is based on the embedded SQLite database.
/// </summary>
internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage
{
    #region Properties
    /// <summary>
    /// Gets or sets the value that will be used for the SQLite PRAGMA page_size option.
    /// </summary>
    /// <remarks>
    /// Setting this value is merely to indicate to the storage engine what size will be 
    /// utilized when the database is created and storage space is allocated within the 
    /// database file. Please refer to the SQLite documentation for more information 
    /// regarding the use of this setting.
    /// </remarks>
    private int CacheSize
    {
        get
        {
            return cacheSize;
        }

        set
        {
            cacheSize = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="IDatabase"/> supports cleanup.
    /// </summary>
    protected override bool SupportsCleanup
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is running on windows CE.
    /// </summary>
    private static bool IsWindowsCe
    {
        get
        {
            return Environment.OSVersion.Platform == PlatformID.WinCE;
        }
    }

    /// <summary>
    /// Gets the directory for swap backup files.
    /// </summary>
    private string DatabaseFilePath
    {
        get
        {
            string subfolder = "SB" + this.Name;
            return Path.Combine(this.RootDirectory, subfolder);
        }
    }

    /// <summary>
    /// Gets a value indicating whether a boolean keyword of the connection string is set.
    /// </summary>
    private bool IsConnectionFlagEnabled
    {
        get
        {
            bool enabled = false;
            if (string.IsNullOrEmpty(this.GetConnection(false).ConnectionString))
            {
                return false;
            }

            try
            {
                string value = SQLiteConnectionStringParserCF.GetKeywordValue(
                    ResourceStringDecoder.Decode(string.Empty, 57933),
                    this.GetConnection(false).ConnectionString);
                enabled = !string.IsNullOrEmpty(value) && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            catch (FormatException ex)
            {
                string message = ResourceStringDecoder.Decode(string.Empty, 61344) + ex.Message;
                this.LogError(message);
                enabled = false;
            }

            return enabled;
        }
    }
    #endregion

    #region IDatabaseManager helpers

    /// <summary>
    /// Retrieves database size in page size multiples.
    /// </summary>
    /// <returns>The size of the database file in multiples of the page size</returns>
    protected override long StorageSize
    {
        get
        {
            return this.GetPageSize() * this.GetPageCount();
        }
    }

    /// <summary>
    /// Determines whether an exception is more relevant than another one.
    /// </summary>
    /// <param name="ex">The ex.</param>
    /// <returns>
    /// 	<c>true</c> if [is relevant exception] [the specified ex]; otherwise, <c>false</c>.
    /// </returns>
    private static bool IsBusyOrFullError(SQLiteException ex)
    {
        return ex.Message.Contains(
                "unable to open database file")
                || ex.Message.Contains("database disk image is malformed");
    }

    /// <summary>
    /// Returns the pragma value for a given journal mode.
    /// </summary>
    /// <param name="mode">The journal mode to be used.</param>
    /// <returns>A string used within a pragma statement.</returns>
    private static string GetJournalModeName(JournalMode mode)
    {
        switch (mode)
        {
            case JournalMode.Delete:
                return ResourceStringDecoder.Decode(string.Empty, 57488);
            case JournalMode.Truncate:
                return ResourceStringDecoder.Decode(string.Empty, 59324);
            case JournalMode.Persist:
                return ResourceStringDecoder.Decode(string.Empty, 58949);
            case JournalMode.Wal:
                return ResourceStringDecoder.Decode(string.Empty, 57455);
            default:
                return null;
        }
    }

    /// <summary>
    /// Return a pragma relevant string for a given synchronous mode.
    /// </summary>
    /// <param name="mode">The desired synchronous mode.</param>
    /// <returns>A relevant part of a SQLite pragma statement</returns>
    private static string GetSynchronousModeName(SynchronousMode mode)
    {
        switch (mode)
        {
            case SynchronousMode.Full:
                return "Full";
            case SynchronousMode.Normal:
                return "Normal";
            case SynchronousMode.Off:
                return "Off";
            default:
                return null;
        }
    }

    /// <summary>
    /// Executes a command that returns no result.
    /// </summary>
    /// <param name="dbCommand">associated command</param>
    /// <returns>
    /// true if the command was executed; otherwise false
    /// </returns>
    private bool TryExecuteNonQuery(DbCommand dbCommand)
    {
        bool retValue = false;

        try
        {
            dbCommand.ExecuteNonQuery();
            this.OutOfDiskSpace = false;
            retValue = true; // no exception
        }
        catch (SQLiteException ex)
        {
            this.HandleSqliteError(ex, dbCommand);
        }

        return retValue;
    }

    /// <summary>
    /// Executes a given SQLiteCommand object and returns the corresponding SQLiteDataReader object.
    /// </summary>
    /// <param name="sqliteCommand">The command object to be executed.</param>
    /// <returns>A valid data reader object on success, <c>null</c> otherwise.</returns>
    private SQLiteDataReader ExecuteQueryReader(SQLiteCommand sqliteCommand)
    {
        try
        {
            return sqliteCommand.ExecuteReader(CommandBehavior.SingleResult);
        }
        catch (SQLiteException ex)
        {
            this.HandleSqliteError(ex, sqliteCommand);
            const string Msg = "Unexpected SQLiteException was raised in ExecuteReader! Errorcode: ";

            string message = Msg + ex.ErrorCode.ToString(CultureInfo.InvariantCulture);
            Log.Debug(message);
            throw new StorageReaderException(message, ex);
        }
    }

    /// <summary>
    /// The execute scalar helper.
    /// </summary>
    /// <param name="sqliteCommand">
    /// The sqlite command.
    /// </param>
    /// <returns>
    /// SQLite scala value
    /// </returns>
    private object ExecuteScalarQuietly(SQLiteCommand sqliteCommand)
    {
        try
        {
            return sqliteCommand.ExecuteScalar();
        }            
        catch (SQLiteException ex)
        {                
            this.HandleSqliteError(ex, sqliteCommand);
        }

        return null;
    }

    private DbCommand CreateCommandSafe()
    {
        try
        {
            return this.GetConnection(false).CreateCommand();
        }
        catch (SQLiteException ex)
        {
            this.HandleSqliteError(ex, null);
        }

        return null;
    }

    private void PrepareCommand(SQLiteCommand sqliteCommand)
    {
        try
        {
            sqliteCommand.Prepare();
        }
        catch (SQLiteException ex)
        {
            this.HandleSqliteError(ex, sqliteCommand);
            const string Msg = "Unexpected SQLiteException was raised in PrepareCommandHelper! Errorcode: ";

            string message = Msg + ex.ErrorCode.ToString(CultureInfo.InvariantCulture);
            Log.Debug(message);
            throw new StorageReaderException(message, ex);
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "CommandText")]
    private void HandleSqliteError(Exception ex, DbCommand dbCommand = null)
    {
        string message = ex.Message;
        if (dbCommand != null)
        {
            message = string.Format(
                CultureInfo.InvariantCulture,
                "Error while executing SQL statement \"{0}\" -- {1}",
                dbCommand.CommandText,
                ex.Message);
        }

        // check for a disk-full exception
        SQLiteException sqlEx = ex as SQLiteException;
        if (sqlEx != null)
        {
            if (sqlEx.ErrorCode == (int)SQLiteErrorCode.Full)
            {
                this.OutOfDiskSpace = true;
            }
        }
        
        this.LogError(message);
    }
    #endregion

    #region IDatabaseManager
    /// <summary>
    /// Verifies the database API.
    /// </summary>
    /// <returns>A valid <see cref="VerificationResult"/> value.</returns>
    protected override VerificationResult VerifyDatabase(bool isReadonly = false)
    {
        if (!this.DatabaseExists())
        {
            return VerificationResult.NotVerified;
        }

        return this.VerifyWithRetry(true, isReadonly);
    }

    /// <summary>
    /// Opens database connection.
    /// </summary>
    protected override void OpenDatabaseConnection(bool isReadonly = false)
    {
        if (this.GetConnection(isReadonly).State == ConnectionState.Open)
        {
            return;
        }

        bool databaseCreated = false;

        const int NumberOfOpenDatabaseConnectionRetries = 3;
        bool opened;
        int i;
        for (opened = false, i = 0;
            !opened && i < NumberOfOpenDatabaseConnectionRetries; 
            ++i)
        {
            try
            {
                lock (this.DatabaseAccessLock)
                {
                    if (this.GetConnection(isReadonly).State != ConnectionState.Open)
                    {
                        databaseCreated = this.CreateDatabaseIfMissing(isReadonly);
                        this.ConfigureConnection(true, isReadonly);
                        this.IsSettingEnabled(isReadonly);
                    }
                }

                opened = true;
            }
            catch (SQLiteException ex)
            {
                // recover from database error
                opened = false;

                this.HandleSqliteError(ex, null);
            }
        }

        if (this.GetConnection(isReadonly).State != ConnectionState.Open)
        {
            // still not open, give up and throw exception
            this.ThrowTableError(ResourceStringDecoder.Decode(string.Empty, 59891));
        }

        if (databaseCreated)
        {
            this.OnStateChanged();
        }
    }
    #endregion

    #region IManagementDatabaseManager

    protected override void Cleanup()
    {
        // only perform cleanup if
        // - database exists
        if (this.DatabaseExists() == false)
        {
            return;
        }

        // only one one thread at a time is allowed to perform cleanup / vacuum
        lock (this.DatabaseAccessLock)
        {
            this.LogInfo("Performing database cleanup routines.");

            // STEP 1. Perform familiar cleanup
            long origStorageSize = this.GetTotalStorageSize();
            this.CloseConnection(false, false);
            this.OpenDatabaseConnection(false);
            this.ReadAllRows();
            this.LogInfo(
                string.Format(
                    CultureInfo.InvariantCulture, 
                    "After cleanup, storage size has been reduced by {0} bytes.",
                    origStorageSize - this.GetTotalStorageSize()));
        }
    }

    #endregion

    private void ConfigureConnection(bool createNewDatabase, bool isReadonly)
    {
        lock (this.DatabaseAccessLock)
        {
            // check if we are already connected
            if (this.GetConnection(isReadonly).State == ConnectionState.Open)
            {
                // already open -> no more work required
                return;
            }

            this.GetConnection(isReadonly).Open();
            if (isReadonly)
            {
                return;
            }

            if (createNewDatabase == false)
            {
                const int FallbackPageSize = 4096;
                int pageSize = this.CacheSize != 0 ? this.CacheSize : FallbackPageSize;
                this.SetPageSize(pageSize);
                this.LogInfo(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        ResourceStringDecoder.Decode(string.Empty, 61129),
                        this.GetPageSize()));
            }

            this.EnsureDirectoryExists();
            this.IsWalEnabled();
            this.SetSynchronous(SynchronousMode.Off);
            this.SetJournalMode(JournalMode.Wal);
            long journalSizeLimit = SQLiteDatabaseConstantsCF.JournalSizeLimitForTarget(this.GetFreeDiskSpace());
            this.SetJournalSizeLimit(journalSizeLimit);
            this.SetWalAutoCheckpoint((int)(journalSizeLimit / this.GetPageSize()));
            this.DeleteDatabaseFiles();
        }
    }

    /// <summary>
    /// Ensures storage containing SQLite swap files
    /// becomes existent.
    /// </summary>
    /// <remarks>WinCE-only issue</remarks>
    private void EnsureDirectoryExists()
    {
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            return;
        }

        string swapBackupDir = this.DatabaseFilePath;

        if (Directory.Exists(swapBackupDir) == false)
        {
            try
            {
                Directory.CreateDirectory(swapBackupDir);
            }
            catch (IOException)
            {
                this.LogError("Creating SQlite swap file backup directory failed due to IO exception");
            }
        }

        string sqliteTempSetting = string.Format(
            CultureInfo.InvariantCulture,
            "PRAGMA temp_store_directory = '{0}'",
            swapBackupDir.Replace("'", "''"));
        this.ExecuteScalar(sqliteTempSetting, false);
    }

    /// <summary>
    /// Erases the content of the swap directory on Windows CE.
    /// </summary>
    private void DeleteDatabaseFiles()
    {
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            return;
        }

        // perform clean-up of previous SQLite files in swap directory
        try
        {
            DirectoryInfo dirInfo = new DirectoryInfo(this.DatabaseFilePath);
            FileInfo[] fileInfos = dirInfo.GetFiles();
            for (int i = 0; i != fileInfos.Length; ++i)
            {
                fileInfos[i].Delete();
            }

            DirectoryInfo[] directoryInfos = dirInfo.GetDirectories();
            for (int i = 0; i != directoryInfos.Length; ++i)
            {
                directoryInfos[i].Delete(true);
            }
        }
        catch (IOException ex)
        {
            this.LogInfo(ex.Message);
        }          
    }

    /// <summary>
    /// Removes the "swap backup files" directory from the file system.
    /// </summary>
    private void DeleteDatabaseDirectory()
    {
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            return;
        }

        try
        {
            string swapBackupFilesDirectory = this.DatabaseFilePath;
            if (Directory.Exists(swapBackupFilesDirectory))
            {
                Directory.Delete(swapBackupFilesDirectory, true);
            }
        }
        catch (IOException ex)
        {
            this.LogInfo(ex.Message);
        }
    }
}
