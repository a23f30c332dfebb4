using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase.Settings;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase
{
    /// <summary>
    /// Implements a storage provider based on MS SQL CE 4.0.
    /// </summary>
    public class SqlCeDatabaseProviderCF : IStorageProvider
    {
        #region Properties

        /// <summary>
        /// Gets the name for describing this provider to the user.
        /// </summary>
        string IStorageProvider.DisplayName
        {
            get { return SqlCeDatabaseConstants.DisplayName; }
        }

        /// <summary>
        /// Gets the file extension which the data file of a storage using this provider has.
        /// </summary>
        string IStorageProvider.FileExtension
        {
            get { return ".sdf"; }
        }

        /// <summary>
        /// Gets the path of the assemblies which are included with this storage provider and have
        /// to be copied to the output folder of SPB projects using this provider.
        /// </summary>
        string[] IStorageProvider.ReferencedAssemblies
        {
            get { return new [] { "System.Data.SqlServerCe.dll" }; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Return the additional database file max size for the disk with the specified size.
        /// </summary>
        /// <param name="diskSize">Size of the disk.</param>
        /// <returns></returns>
        long IStorageProvider.AdditionalDatabaseFileMaxSize(long diskSize)
        {
            return 0;
        }

        /// <summary>
        /// Returns the estimated total size of the database in bytes for the specified table size.
        /// </summary>
        /// <param name="columnTypes">The collection of column types.</param>
        /// <param name="numberOfRows">The number of rows.</param>
        /// <param name="additionalTextLengthPerRow">The additional text length per row.</param>
        /// <param name="numberOfIndices">The number of indices.</param>
        /// <returns>
        /// The total size of the database in bytes.
        /// </returns>
        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseTableSize(IEnumerable<IStorageColumnType> columnTypes, long numberOfRows, long additionalTextLengthPerRow, long numberOfIndices)
        {
            var columnTypesList = columnTypes as IList<IStorageColumnType> ?? columnTypes.ToList();

            return (long)((CalculateRowSizeInBytes(columnTypesList, additionalTextLengthPerRow) + (numberOfIndices * IndexSizeInBytes)) * numberOfRows * AdditionalStoragePercentage);
        }

        /// <summary>
        /// Gets the estimated size of a database row in bytes for the given column types.
        /// </summary>
        /// <param name="columnTypes">The column types.</param>
        /// <param name="additionalTextLength">Additional length in characters for each text column.</param>
        /// <returns>The estimated size of a database row in bytes.</returns>
        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength)
        {
            return CalculateRowSizeInBytes(columnTypes, additionalTextLength);
        }

        /// <summary>
        /// Gets the estimated size of a empty database in bytes for the given column types.
        /// </summary>
        /// <param name="numberOfTables">The number of database tables.</param>
        /// <param name="numberOfIndices">The number of database indices.</param>
        /// <param name="pageSize">The database pages size in bytes.</param>
        /// <returns>The estimated size of a empty database in bytes.</returns>
        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize)
        {
            return EstimatedDatabaseEmptySize(numberOfTables, numberOfIndices, pageSize);
        }

        /// <summary>
        /// Determines whether the provider is supported by the target with the specified platform and version.
        /// </summary>
        /// <param name="platform">The target platform.</param>
        /// <param name="version">The version of the target platform.</param>
        /// <returns>True if the provider is supported by the target; false otherwise.</returns>
        [DebuggerStepThrough]
        bool IStorageProvider.IsSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version)
        {
            return IsSupportedByTargetPlatform(platform, version);
        }

        /// <summary>
        /// Creates the storage provider settings object.
        /// </summary>
        /// <param name="platform">The platform.</param>
        /// <param name="version">The version.</param>
        /// <returns>The storage provider settings object.</returns>
        IStorageProviderSettings IStorageProvider.CreateStorageProviderSettings(TargetPlatform platform, TargetPlatformVersion version)
        {
            return new SqlCeDatabaseSettings();
        }

        /// <summary>
        /// Creates a storage.
        /// </summary>
        /// <param name="storageName">Name of the storage.</param>
        /// <param name="settings">The storage provider settings.</param>
        /// <returns>The storage with the specified name before creation.</returns>
        [DebuggerStepThrough]
        IStorage IStorageProvider.CreateStorage(string storageName, IStorageProviderSettings settings)
        {
            return CreateStorageCommon(storageName, settings);
        }

        #endregion

        static bool IsSupportedByTargetPlatform(TargetPlatform platform, TargetPlatformVersion version)
        {
            switch (platform)
            {
                case TargetPlatform.CompactFramework:
                    return true;
                case TargetPlatform.CompactFrameworkSpb:
                    return version == TargetPlatformVersion.Version40;
            }

            return false;
        }

        #region Methods private static

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        static IStorage CreateStorageCommon(string storageName, IStorageProviderSettings settings)
        {
            var sqlCeDatabaseSettings = new SqlCeDatabaseSettings(settings);
            return new SqlCeStorage(storageName, sqlCeDatabaseSettings.BackupAtStartup, sqlCeDatabaseSettings.MaxSize, sqlCeDatabaseSettings.CheckMaxSize, sqlCeDatabaseSettings.RootDirectory);
        }

        /// <summary>
        /// Calculates the row size in bytes.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <param name="additionalTextLength">Additional length in characters for each text column.</param>
        /// <returns>The row size.</returns>
        static long CalculateRowSizeInBytes(IEnumerable<IStorageColumnType> columns, long additionalTextLength)
        {
            int iterativitySize = HeaderSizeInBytes + (columns.Count(column => column.DataType != typeof(string)) * IterativityChecksumSizeInBytes);
            long rowSize = iterativitySize + columns.Count(column => column.DataType == typeof(string)) + additionalTextLength;

            // Add 1 byte per 255 bytes for safety. For 255 bytes this results in 256 bytes.
            return rowSize + (rowSize / BytesInMemoryPage);
        }

        /// <summary>
        /// Returns the total size of the database in bytes for an empty database.
        /// </summary>
        /// <param name="numberOfTables">The number of tables.</param>
        /// <param name="numberOfIndices">The number of indices.</param>
        /// <param name="pageSize">The database page size.</param>
        /// <returns>
        /// The total size of the database in bytes.
        /// </returns>
        static long EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize)
        {
            pageSize = pageSize == 0 ? MagicPageSize : pageSize;
            return pageSize * (numberOfTables + numberOfIndices + 1);
        }

        #endregion

        #region Constants
        private const int HeaderSizeInBytes = 6;
        private const int IterativityChecksumSizeInBytes = 10;
        private const long IndexSizeInBytes = 10;
        private const long MagicPageSize = 4096;
        #endregion

        #region Fields private static

        private static int BytesInMemoryPage = 255; 
        private static double AdditionalStoragePercentage = 1.1;
        #endregion
    }
}
