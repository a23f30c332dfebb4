using System.Collections.Generic;
using Storage.Settings;

namespace Storage.Common
{
    /// <summary>
    /// Storage provider interface for creating new storage types for the application
    /// </summary>
    public interface IStorageProvider
    {
        /// <summary>
        /// Name of the provider
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// File extension to use
        /// <remarks>Always start with a '.'</remarks>
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// References assemblies needed for the provider, relative to application
        /// </summary>
        string[] ReferencedAssemblies { get; }

        /// <summary>
        /// Gets the additional size for the file on disk, relative for the maximum storage usage
        /// </summary>
        /// <param name="diskSize">the size of the disk</param>
        /// <returns>the additional file size in bytes</returns>
        long AdditionalDatabaseFileMaxSize(long diskSize);

        /// <summary>
        /// Gets an estimated value of allocated database file in bytes when creating it with fields, indices and number of rows
        /// </summary>
        /// <param name="columnTypes">the columns being used</param>
        /// <param name="numberOfRows">the number of rows being inserted per table</param>
        /// <param name="additionalTextLengthPerRow">additional text length needed per row</param>
        /// <param name="numberOfIndices">the number of indices</param>
        /// <returns>the size in bytes needed for the table, including indices</returns>
        long EstimatedDatabaseTableSize(
            IEnumerable<IStorageColumnType> columnTypes,
            long numberOfRows, long additionalTextLengthPerRow, long numberOfIndices = 0);

        /// <summary>
        /// Gets an estimated value of allocated database file in bytes when creating it with fields and indices
        /// </summary>
        /// <param name="columnTypes">the columns being used</param>
        /// <param name="additionalTextLength">additional text length needed</param>
        /// <returns>the file size in bytes needed, including indices</returns>
        long EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength);

        /// <summary>
        /// Gets an estimated value of an empty database file in bytes when creating it
        /// </summary>
        /// <param name="numberOfTables">number of tables</param>
        /// <param name="numberOfIndices">number of indices</param>
        /// <param name="pageSize">the database page size</param>
        /// <returns>the file size in bytes needed, including indices</returns>
        long EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize = 0);

        /// <summary>
        /// Is the provider supported by the running system
        /// </summary>
        /// <param name="platform">System.Platform on which the provider needs to run</param>
        /// <param name="version">the OS version</param>
        /// <returns>supported or not.</returns>
        bool IsSupportedByTarget(int platform, int version);

        /// <summary>
        /// Create new storage provider settings from this infastructure
        /// </summary>
        /// <param name="platform">System.Platform settings to create for</param>
        /// <param name="version">the OS version</param>
        IStorageProviderSettings CreateStorageProviderSettings(int platform, int version);

        /// <summary>
        /// Create new storage from this infrastructure
        /// </summary>
        /// <param name="storageName">File path to the storage</param>
        /// <param name="settings">storage settings</param>
        /// <returns>the storage</returns>
        IStorage CreateStorage(string storageName, IStorageProviderSettings settings);
    }
}
