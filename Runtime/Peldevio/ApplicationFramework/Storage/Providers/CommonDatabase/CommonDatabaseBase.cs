namespace Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    using log4net;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Storage.Common;
    using Peldevio.ApplicationFramework.Threading;

    using Core.Utilities.Assertion;
    using Core.Utilities.IO;

    public abstract partial class CommonDatabaseBase : IDisposable
    {
        protected static readonly ILog Log = LogManager.GetLogger(typeof(CommonDatabaseBase));

        #region Fields

        private readonly ActionConsumer actionConsumer;
        private readonly FileHelperCF fileHelper;
        private readonly object databaseAccessLock;
        private readonly object persistentPropertyInfoAccessLock;
        private readonly bool backupAtStartup;
        private readonly int size;
        private readonly string rootDirectory;
        private readonly string name;
        private readonly string fileName;

        // The path of the database file
        private readonly string filePath;

        // Whether the database currently exceeds its maximum size
        private bool maximumSizeExceeded;

        // Whether the database is currently out of disk space
        private bool outOfDiskSpace;

        // The event delegates
        private EventHandler<StorageErrorEventArgs> errorHandler;
        private EventHandler<StorageErrorRestoredEventArgs> errorRestoredHandler;

        // The type of error
        private StorageErrorType type;

        // The detailed error expression
        private string errorExpression;

        //Assume that PersistentPropertyInfo objects won't change over the life of the appliation
        //Also assume that there will be a fixed number of source types
        //Finally assume that once an object is added to the dictionary, it will never be removed
        private readonly Dictionary<Type, List<PersistentPropertyInfo>> persistentPropertyInfoCache;

        //The number of calls and the number of seconds between database size checks.
        private const int DatabaseSizeCheckRampUpDelay = 100;
        private const int DatabaseSizeCheckDelay = 20;

        protected const long Megabyte = 1024 * 1024;

        // Whether the size of the database is checked against its maximum size
        private bool checkMaxSize;

        // The number of calls since the last database size check
        private int sizeCheckCallCount;

        // The time the last database size check was executed
        private DateTime lastSizeCheckTime;

        // The percentage of the maximum size below which an exceeded size is considered resolved
        private long sizeThresholdPercentage;

        #endregion
        #region Properties

        private bool IsDisposed { get; set; }

        protected ActionConsumer ActionConsumer => this.actionConsumer;

        protected object DatabaseAccessLock => this.databaseAccessLock;

        protected object PersistentPropertyInfoAccessLock => this.persistentPropertyInfoAccessLock;

        protected DbConnection Connection { get; set; }

        protected string FilePath => this.filePath;

        protected string EscapedFilePath => this.FilePath.Replace("'", "''");

        protected string Name => this.name;

        protected string RootDirectory => this.rootDirectory;

        protected string FileName => this.fileName;

        /// <summary>
        /// Gets the file helper.
        /// </summary>
        protected FileHelperCF FileHelper => this.fileHelper;

        /// <summary>
        /// The common database contructor
        /// </summary>
        /// <param name="fileExtension">
        /// Database file extention.
        /// </param>
        protected CommonDatabaseBase(string name, string fileExtension, bool backupAtStartup, int maxSize, bool checkMaxSize = false, string rootDirectory = null)
        {
            bool osIsLinux = Environment.OSVersion.Platform == PlatformID.Unix;

            this.fileHelper = new FileHelperCF();

            this.actionConsumer =
                new ActionConsumer(this.GetType().FullName, 100, ThreadPriority.Normal, osIsLinux);

            this.databaseAccessLock = new object();
            this.persistentPropertyInfoAccessLock = new object();

            if (string.IsNullOrEmpty(rootDirectory))
            {
                //if the root directory is null, then use the directory of the executing assembly
                string filePath = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                rootDirectory = Path.GetDirectoryName(filePath);
            }

            this.rootDirectory = rootDirectory;
            this.name = name;

            this.fileName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", name, fileExtension);
            
            this.filePath = Path.Combine(this.RootDirectory, this.FileName);

            this.backupAtStartup = backupAtStartup;
            this.size = maxSize;
            this.persistentPropertyInfoCache = new Dictionary<Type, List<PersistentPropertyInfo>>();

            this.LastSizeCheckTime = DateTime.Now;

            this.CheckMaxSize = checkMaxSize;
            this.SizeThresholdPercentage = 90;
            this.SizeCheckCallCount = DatabaseSizeCheckRampUpDelay;
        }

        public virtual void Dispose()
        {
            this.actionConsumer.Dispose();

            this.CloseConnection();
            this.IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Methods

        protected abstract void OpenDatabaseConnection();
        protected abstract void CloseConnection();

        #region Query

        /// <summary>
        ///	Queries the database and returns application defined result. 
        ///	The supplied delgate iterates the result and returns the desired results. 
        ///	This method ensures that any open client connections are closed during 
        ///	this method execution after the supplied delgate completes processing 
        ///	the result.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the result value.
        /// </typeparam>
        /// <param name="callback">
        ///	A delegate that reads the query result and returns the application defined result.
        /// </param>
        /// <param name="queryString">
        /// The query string.
        /// </param>
        /// <returns>
        /// Application defined result.
        /// </returns>
        protected T Query<T>(Func<IDataReader, T> callback, string queryString)
        {
            Assert.IsNotNull(callback, "Callback is null");
            Assert.IsNotNull(queryString, "Callback is null");

            lock (this.DatabaseAccessLock)
            {
                this.OpenDatabaseConnection();

                using (var dbCommand = this.Connection.CreateCommand())
                {
                    dbCommand.CommandText = queryString;
                    dbCommand.Prepare();

					using (var dbDataReader = dbCommand.ExecuteReader(CommandBehavior.SingleResult))
					{
						if (dbDataReader == null)
						{
							throw new StorageReaderException("Null DbDataReader returned");
						}

						return callback(dbDataReader);
					}
                }

            }
        }

        protected int ExecuteNonQuery(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return 0;
            }

            lock (this.DatabaseAccessLock)
            {
                this.OpenDatabaseConnection();

                using (var dbCommand = this.Connection.CreateCommand())
                {
                    dbCommand.CommandText = query;
                    return dbCommand.ExecuteNonQuery();
                }
            }
        }

        protected object ExecuteScalar(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return null;
            }

            lock (this.DatabaseAccessLock)
            {
                this.OpenDatabaseConnection();

                using (var dbCommand = this.Connection.CreateCommand())
                {
                    dbCommand.CommandText = query;
                    return dbCommand.ExecuteScalar();
                }
            }
        }
        #endregion

        #region Cleanup

        /// <summary>
        /// Indicates whether this provider needs to clean up old data.
        /// </summary>
        protected virtual bool SupportsCleanup => false;

        /// <summary>
        /// Cleans up old data.
        /// </summary>
        protected virtual void Cleanup() { }

        #endregion

        /// <summary>
        /// Gets or sets the additional database file extensions.
        /// </summary>
        protected IEnumerable<string> AdditionalDatabaseFileExtensions { get; set; }

        /// <summary>
        /// Gets or sets the size of the disk.
        /// </summary>
        protected UInt64 DiskSize { get; set; }

        /// <summary>
        /// Gets or sets the free disk space func.
        /// </summary>
        protected Func<string, UInt64> FreeDiskSpaceFunc { get; set; }
       
        protected Int64 GetFreeDiskSpace()
        {
            if (this.FreeDiskSpaceFunc == null)
            {
                return 0;
            }

            Int64 result;

            result = Convert.ToInt64(this.FreeDiskSpaceFunc(this.RootDirectory));

            return result;
        }

        // The maximum size of the database in megabytes
        private Int32 maximumSize
            => this.size;

        private bool CheckMaxSize
        {
            get { return this.checkMaxSize; }
            set { this.checkMaxSize = value; }
        }

        private int SizeCheckCallCount
        {
            get { return this.sizeCheckCallCount; }
            set { this.sizeCheckCallCount = value; }
        }

        private DateTime LastSizeCheckTime
        {
            get { return this.lastSizeCheckTime; }
            set { this.lastSizeCheckTime = value; }
        }

        private long SizeThresholdPercentage
        {
            get { return this.sizeThresholdPercentage; }
            set { this.sizeThresholdPercentage = value; }
        }

        private long SizeThreshold         //the size in bytes below which an exceeded size is resolved
        {
            get { return (long)this.maximumSize * Megabyte * this.SizeThresholdPercentage / 100; }
        }

        private long MaximumSizeInBytes    //the maximum size in bytes
        {
            get { return (long)this.maximumSize * Megabyte; }
        }

        private bool IsSizeCheckEnabled    //whether we need to check the size.
        {
            get
            {
                if (this.CheckMaxSize)
                {
                    return this.maximumSize > 0;
                }
                else
                {
                    return false;
                }
            }
        }

        protected void CheckDatabaseSizeIfTimeout()
        {
            if (this.IsCallCountElapsed() || this.IsCheckIntervalElapsed())
            {
                this.CheckDatabaseSize();
            }
        }

        /// <summary>
        /// Checks the total size of the database files against the maximum size. The exceeded state is set when the
        /// maximum size is reached and cleared when the size drops below the threshold percentage of the maximum size.
        /// </summary>
        protected void CheckDatabaseSize()
        {
            if (!this.IsSizeCheckEnabled)
            {
                return;
            }

            var sizeCurrentlyAllocated = this.GetTotalStorageSize();
            if ((sizeCurrentlyAllocated >= this.SizeThreshold) && this.MaximumSizeExceeded)
            {
                return;
            }
            this.MaximumSizeExceeded = sizeCurrentlyAllocated >= this.MaximumSizeInBytes;
        }

        private bool IsCallCountElapsed()
        {
            int callCount = this.SizeCheckCallCount;

            if (this.SizeCheckCallCount <= DatabaseSizeCheckRampUpDelay)
            {
                this.SizeCheckCallCount = callCount + 1;
                return false;
            }

            this.SizeCheckCallCount = 0;

            return true;
        }

        private bool IsCheckIntervalElapsed()
        {
            bool elapsed = (DateTime.Now - this.LastSizeCheckTime).TotalSeconds >= DatabaseSizeCheckDelay;

            if (elapsed)
            {
                this.LastSizeCheckTime = DateTime.Now;
            }

            return elapsed;
        }

        private bool MaximumSizeExceeded
        {
            get 
                => this.maximumSizeExceeded;
            set
            {
                if (this.maximumSizeExceeded == value)
                {
                    return;
                }

                if (value)
                {
                    this.FireError(StorageErrorType.MaxSizeExceededError, null, StorageRequestAction.None);
                }
                else if (this.maximumSizeExceeded)
                {
                    this.FireErrorResolved(StorageErrorType.MaxSizeExceededError);
                }
                this.maximumSizeExceeded = value;
            }
        }

        protected bool OutOfDiskSpace
        {
            get 
                => this.outOfDiskSpace;
            set
            {
                if (this.outOfDiskSpace == value)
                {
                    return;
                }

                if (value)
                {
                    this.FireError(StorageErrorType.InsufficientSizeError, null, StorageRequestAction.None);
                }
                else if (this.outOfDiskSpace)
                {
                    this.FireErrorResolved(StorageErrorType.InsufficientSizeError);
                }
                this.outOfDiskSpace = value;
            }
        }
        #region Events

        /// <summary>
        /// The storage error event.
        /// </summary>
        protected event EventHandler<StorageErrorEventArgs> ErrorEventHandler
        {
            add => this.errorHandler += value;
            remove => this.errorHandler -= value;
        }

        /// <summary>
        /// The storage error restored event.
        /// </summary>
        protected event EventHandler<StorageErrorRestoredEventArgs> ErrorRestoredEventHandler
        {
            add => this.errorRestoredHandler += value;
            remove => this.errorRestoredHandler -= value;
        }

        /// <summary>
        /// Raises the storage error event.
        /// </summary>
        protected void FireError(StorageErrorType errorType, string message, StorageRequestAction requestAction)
        {
            var handler = this.errorHandler;
            if (handler != null)
            {
                handler(this, new StorageErrorEventArgs { ErrorType = errorType, ErrorMessage = message, RequestAction = requestAction });
            }
        }

        /// <summary>
        /// Raises the storage error restored event.
        /// </summary>
        protected void FireErrorResolved(StorageErrorType errorType)
        {
            var handler = this.errorRestoredHandler;
            if (handler != null)
            {
                handler(this, new StorageErrorRestoredEventArgs { ErrorType = errorType });
            }
        }
        #endregion

        #region internal database backup

        protected string BakFileExtension { private get; set; }

        /// <summary>
        /// Copies the database file into backup.
        /// </summary>
        /// <param name="verifyBeforeBackup">
        /// Whether the database is verified before the backup.
        /// </param>
        /// <returns>
        /// The backup result.
        /// </returns>
        protected BackupResult InternalBackup(bool verifyBeforeBackup)
        {
            StorageErrorType type = StorageErrorType.NoError;

            object dbLock = DatabaseAccessLock;

            BackupResult result = BackupResult.Skipped;

            lock (dbLock)
            {
                if (SupportsCleanup)
                {
                    Cleanup();
                }

                string source = FilePath;
                string destination = source.Replace(Path.GetExtension(source),
                    string.Concat(".", BakFileExtension));

                if (Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }

                try
                {
                    if (verifyBeforeBackup && VerifyDatabase() != VerificationResult.Done)
                    {
                        // Perform database verification to avoid backup corrupted database case.
                        type = StorageErrorType.VerifyDatabaseError;
                    }
                    else if (HasEnoughDiskSpace() == false)
                    {
                        result = BackupResult.Failed;
                        type = StorageErrorType.InsufficientSizeError;
                    }
                    else
                    {
                        File.Copy(source, destination, true);
                        result = BackupResult.Done;
                        this.OutOfDiskSpace = false;
                    }
                }
                catch (FileNotFoundException)
                {
                    //file is not there, so nothing to back up
                }
                catch (IOException)
                {
                    result = BackupResult.Failed;

                    this.OutOfDiskSpace = true;
                    type = StorageErrorType.InsufficientSizeError;
                }
            }

            if (result == BackupResult.Done)
            {
                Log.InfoFormat("Internal backup of database {0} successful.", FilePath);
            }
            else
            {
                LogError(string.Format(CultureInfo.InvariantCulture, "Internal database backup error - {0}", FilePath));
                this.FireError(type, null, StorageRequestAction.None);
            }

            this.LatestBackupResult = result;
            return result;
        }

        protected virtual VerificationResult VerifyDatabase()
        {
            return VerificationResult.Done;
           
        }

        protected bool BackupAtStartup => this.backupAtStartup;

        protected BackupResult LatestBackupResult { get; private set; }

        private bool HasEnoughDiskSpace()
        {
            long currentBackupDatabaseSize = new FileInfo(FilePath).Length;
            long freeDiskSpace = GetFreeDiskSpace();
            if (freeDiskSpace == 0)
            {
                return true;
            }
            else if (freeDiskSpace < currentBackupDatabaseSize)
            {
                LogError(string.Format(CultureInfo.InvariantCulture, "Unable to backup database file {0}. Not enough disk space", FilePath));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Copies the internal backup into the database file.
        /// </summary>
        /// <returns>
        /// The restore Backup result.
        /// </returns>
        protected RestoreBackupResult RestoreInternalBackup()
        {
            string source = FilePath;
            string sourceLocationAndName = source.Replace(Path.GetExtension(source), ".") + BakFileExtension;

            return this.RestoreBackup(sourceLocationAndName);

        }

        /// <summary>
        /// The restore backup.
        /// </summary>
        /// <param name="sourceLocationAndName">
        /// The source location and name.
        /// </param>
        /// <returns>
        /// The restore backup result.
        /// </returns>
        protected RestoreBackupResult RestoreBackup(String sourceLocationAndName)
        {
            RestoreBackupResult result = RestoreBackupResult.CopyFailed;

            lock (DatabaseAccessLock)
            {
                // Ensure to close connections
                if (Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }

                try
                {
                    File.Copy(sourceLocationAndName, FilePath, true);
                    result = RestoreBackupResult.RestoreDone;
                    Log.InfoFormat(CultureInfo.InvariantCulture, "Successfully restored the internal database {0}", FilePath);
                }
                catch (FileNotFoundException)
                {
                    result = RestoreBackupResult.SourceFileNotFound;
                    LogError(string.Format(CultureInfo.InvariantCulture, "Cannot find database backup file {0}", sourceLocationAndName));
                }
               
                catch (IOException)
                {
                    LogError(string.Format(CultureInfo.InvariantCulture, "Database restoration failed {0}", FilePath));
                }
            }

            return result;
        }

        #endregion

        #region file operations

        /// <summary>
        /// Deletes the database file.
        /// </summary>
        protected void DeleteDatabase()
        {
            lock (this.DatabaseAccessLock)
            {
                this.CloseConnection();

                if (this.DatabaseExists())
                {
                    try
                    {
                        File.Delete(this.FilePath);
                    }
                    catch (IOException ex)
                    {
                        LogError("Delete Store File Error: " + ex.Message);
                    }
                }

                foreach (string extension in this.AdditionalDatabaseFileExtensions)
                {
                    string fileName = Path.ChangeExtension(this.FilePath, extension);
                    if (File.Exists(fileName))
                    {
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch (IOException ex)
                        {
                            LogError("Delete Store File Error: " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copy database to new location
        /// </summary>
        /// <param name="destinationFilePathName">
        /// New database path and file name.
        /// </param>
        protected void CopyDatabase(string destinationFilePathName)
        {
            lock (this.DatabaseAccessLock)
            {
                if (this.SupportsCleanup)
                {
                    Cleanup();
                }

                CloseConnection();

                File.Copy(this.FilePath, destinationFilePathName, true);

                OpenDatabaseConnection();
            }
        }


        /// <summary>
        /// Indicates whether the database exists in the specified dataDirectory using the specified dbFileName.
        /// </summary>
        /// <returns>
        /// true if the specified database exists; otherwise, false.
        /// </returns>
        protected bool DatabaseExists()
        {
            return File.Exists(this.FilePath);
        }

        protected bool InternalDatabaseBackupExists()
        {
            return File.Exists(Path.ChangeExtension(this.FilePath, this.BakFileExtension));
        }

        #endregion

        #region Size values for PersistStorageManagerNotraceCF functionality

        protected long GetTotalStorageSize()
        {
            long sizeAllocated = this.StorageSize;

            foreach (var additionalDatabaseFileExtension in this.AdditionalDatabaseFileExtensions.Concat(new[] {
                this.BakFileExtension }))
            {
                var fileName = Path.ChangeExtension(this.FilePath, additionalDatabaseFileExtension);
                if (!File.Exists(fileName))
                {
                    continue;
                }
                try
                {
                    sizeAllocated += this.FileHelper.GetFileSize(fileName);
                }
                catch (IOException ex)
                {
                    LogError("ClientStoreProvider : Error getting file size " + ex.Message);
                }
            }
            return sizeAllocated;
        }

        /// <summary>
        /// The main database file size
        /// </summary>
        /// <returns>
        /// The database all files size.
        /// </returns>
        protected long StorageSize
        {
            get
            {
                long result = 0;

                if (File.Exists(FilePath))
                {
                    result = FileHelper.GetFileSize(FilePath);
                }

                return result;
            }
        }

        /// <summary>
        /// The database backup file size.
        /// </summary>
        /// <returns>
        /// bak file size (in bytes).
        /// </returns>
        protected long BackupSize
        {
            get
            {
                long result = 0;

                string source = FilePath;
                string destination = source.Replace(Path.GetExtension(source),
                    string.Concat(".", BakFileExtension));

                if (File.Exists(destination))
                {
                    result = FileHelper.GetFileSize(destination);
                }

                return result;
            }
        }

        #endregion

        #region Logging

        protected void LogError(string message)
        {
            this.LogMessage(message, true);
        }

        protected void LogInfo(string message)
        {
            this.LogMessage(message, false);
        }

        protected void LogMessage(string message, bool error)
        {
            string completeMessage = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", this.Name, message);
            if (error)
            {
                Log.Error(completeMessage);
            }
            else
            {
                Log.Info(completeMessage);
            }
        }

        #endregion

        #region Nested types

        protected sealed class TableInfo
        {
            public TableInfo(IEnumerable<ColumnInfo> enumerable)
            {
                this.ColumnInfos = enumerable;
            }

            public ColumnInfo PrimaryKeyColumnInfo
            {
                get
                {
                    return this.ColumnInfos.FirstOrDefault(x => x.IsPrimaryKey);
                }
            }

            public IEnumerable<ColumnInfo> Indexes
            {
                get
                {
                    return this.ColumnInfos.Where(x => string.IsNullOrEmpty(x.IndexName) == false);
                }
            }

            public IEnumerable<ColumnInfo> ColumnInfos { get; }
        }

        protected sealed class ColumnInfo
        {
            public string ColumnName { get; set; }

            public Type ColumnType { get; set; }

            public string SqlColumnTypeName { get; set; }

            public Boolean NotNull { get; set; }

            public Boolean IsPrimaryKey { get; set; }

            public Boolean IsAutoIncrement { get; set; }

            public string IndexName { get; set; }

            public IndexDirection IndexDirection { get; set; }
        }

        #endregion

        #region PersistStorageManagerNotraceCF functionality

        protected IEnumerable<PersistentPropertyInfo> GetPersistentPropertyInfos(Type type)
        {
            if (type == null)
            {
                throw new ArgumentException("Unable to get persistent property info for NULL Type");
            }

            lock (PersistentPropertyInfoAccessLock)
            {
                if (!persistentPropertyInfoCache.ContainsKey(type))
                {
                    var persistentPropertyInfos = PersistentPropertyInfoHelper.GetPersistentPropertyInfos(type);
                    persistentPropertyInfoCache.Add(type, persistentPropertyInfos.ToList());
                }

                return persistentPropertyInfoCache[type];
            }
        }

        #endregion

        #endregion
    }
}
