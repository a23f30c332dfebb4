using System.Collections.Generic;
using Storage.Settings;
using Storage.Threading;

namespace Storage.Common
{
    /// <summary>
    /// Storage service
    /// <remarks>
    /// Observed and Observers pattern (notify of events)
    /// Singleton Pattern
    /// Facade Pattern
    /// </remarks>
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// Register a storage provider for use by the application.
        /// </summary>
        /// <param name="storageProvider">the storage provider</param>
        void RegisterStorageProvider(IStorageProvider storageProvider);

        /// <summary>
        /// The registered provider's display names registered by the application
        /// </summary>
        string[] ProviderNames { get; }

        /// <summary>
        /// Get or sets the current provider being used for storage
        /// </summary>
        string CurrentProviderName { get; set; }

        /// <summary>
        /// Providers supported by the running OS
        /// <remarks>Note that for storage on Desktop,.. this will
        /// not be limited by the running OS, thus the PC of the user</remarks>
        /// </summary>
        /// <param name="platform">System.Platform to select storage providers for</param>
        /// <param name="version">the OS version</param>
        string[] ProvidersSupportedByTarget(int platform, int version);

        /// <summary>
        /// Get new settings a storage provider
        /// </summary>
        /// <param name="providerName">the provider name</param>
        /// <param name="platform">System.Platform to create the settings for</param>
        /// <param name="version">the OS version</param>
        /// <returns>storage provider stettings</returns>
        IStorageProviderSettings CreateProviderSettings(string  providerName, int platform, int version);

        /// <summary>
        /// Create a new storage type
        /// </summary>
        /// <param name="storageName"></param>
        /// <param name="providerSettings"></param>
        /// <returns></returns>
        IStorage CreateStorage(string storageName, IStorageProviderSettings providerSettings);

        /// <summary>
        /// The file extensions that are known by the application
        /// <remarks>For discovering existing storage files..</remarks>
        /// </summary>
        string[] StorageFileExtensions { get; }

        /// <summary>
        /// Get the current storage provider's file extension to use
        /// <remarks>Used for discovering existing storage files or new files</remarks>
        /// </summary>
        string GetStorageProviderFileExtension(string providerName);

        /// <summary>
        /// Get the storage provider's references assemblies that can be used by UI
        /// </summary>
        string[] GetReferencedAssemblies(string providerName);

        /// <summary>
        /// Gets the additional size for the file on disk, relative for the maximum storage usage
        /// </summary>
        /// <param name="providerName">the provider to acquire from</param>
        /// <param name="diskSize">the size of the disk</param>
        /// <returns>the additional file size in bytes</returns>
        long AdditionalDatabaseFileMaxSize(string providerName, long diskSize);

        /// <summary>
        /// Gets an estimated value of allocated database file in bytes when creating it with fields, indices and number of rows
        /// </summary>
        /// <param name="providerName">the provider to acquire from</param>
        /// <param name="columnTypes">the columns being used</param>
        /// <param name="numberOfRows">the number of rows being inserted per table</param>
        /// <param name="additionalTextLengthPerRow">additional text length needed per row</param>
        /// <param name="numberOfIndices">the number of indices</param>
        /// <returns>the size in bytes needed for the table, including indices</returns>
        long EstimatedDatabaseTableSize(string providerName,
            IEnumerable<IStorageColumnType> columnTypes, long numberOfRows, long additionalTextLengthPerRow,
            long numberOfIndices);

        /// <summary>
        /// Gets an estimated value of an empty database file in bytes when creating it
        /// </summary>
        /// <param name="providerName">the provider to acquire from</param>
        /// <param name="numberOfTables">number of tables</param>
        /// <param name="numberOfIndices">number of indices</param>
        /// <param name="pageSize">the database page size</param>
        /// <returns>the file size in bytes needed, including indices</returns>
        long EstimatedDatabaseEmptySize(string providerName, long numberOfTables, long numberOfIndices, long pageSize = 0);


        /// <summary>
        /// Gets an estimated value of allocated database file in bytes when creating it with fields and indices
        /// </summary>
        /// <param name="providerName">the provider to acquire from</param>
        /// <param name="columnTypes">the columns being used</param>
        /// <param name="additionalTextLength">additional text length needed</param>
        /// <returns>the file size in bytes needed, including indices</returns>
        long EstimatedDatabaseRowSize(string providerName, IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength);
    }
}
