/*
 * Supplies the SQLite storage provider for the CF target platform. The attributes register it with
 * the platform factory under ISQLiteStorageProvider. Every member is an explicit IStorageProvider
 * implementation, so callers can reach it only through that interface. Size estimates are passed
 * unchanged to SqLiteDatabaseCommonCF. CreateStorage wraps the incoming settings in
 * SQLiteDatabaseSettings before it builds an SQLiteDatabaseCF.
 */
namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Platform;
    using Core.Api.ProjectOutput;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Storage.Common;
    using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase.Settings;
    using Peldevio.ApplicationFramework.Storage.Settings;

    /// <summary>
    /// The platform factory creates this class when ISQLiteStorageProvider is requested for the CF
    /// platform on any CPU architecture. The CopyToOutput file name matches the one returned by
    /// ReferencedAssemblies.
    /// </summary>
    [PlatformFactory(typeof(SQLiteDatabaseProviderCF), typeof(ISQLiteStorageProvider))]
    [PlatformFactoryUsage(TargetPlatform.CF, CpuArchitecture.All)]
    [DependentUpon(typeof(StorageToolCF))]
    [CopyToOutput("SQLiteDatabaseCommonCF.dll")]
    public class SQLiteDatabaseProviderCF : ISQLiteStorageProvider, IStorageProvider
    {
        #region Public Properties
        string IStorageProvider.DisplayName
        {
            get { return "SQLite Database"; }
        }

        string IStorageProvider.FileExtension
        {
            get { return ".nsdb"; }
        }

        string[] IStorageProvider.ReferencedAssemblies
        {
            // Each read returns a new array, so a caller that changes it does not affect later
            // reads.
            get { return new[] { "SQLiteDatabaseCommonCF.dll" }; }
        }

        [DebuggerStepThrough]
        long IStorageProvider.AdditionalDatabaseFileMaxSize(long diskSize)
        {
            // This and the estimate methods below pass their arguments to SqLiteDatabaseCommonCF
            // with no checks or adjustment.
            return SqLiteDatabaseCommonCF.AdditionalDatabaseFileMaxSize(diskSize);
        }

        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseTableSize(IEnumerable<IStorageColumnType> columnTypes, long numberOfRows,
            long additionalTextLengthPerRow, long numberOfIndices)
        {
            return SqLiteDatabaseCommonCF.EstimatedDatabaseTableSize(columnTypes, numberOfRows, additionalTextLengthPerRow, numberOfIndices);
        }

        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize)
        {
            return SqLiteDatabaseCommonCF.EstimatedDatabaseEmptySize(numberOfTables, numberOfIndices, pageSize);
        }

        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnTypes, long additionalTextLength)
        {
            return SqLiteDatabaseCommonCF.EstimatedDatabaseRowSize(columnTypes, additionalTextLength);
        }

        [DebuggerStepThrough]
        bool IStorageProvider.IsSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version)
        {
            // Only the CF platform qualifies, and the version argument is ignored.
            return
                platform == TargetPlatform.CF;
        }

        [DebuggerStepThrough]
        IStorageProviderSettings IStorageProvider.CreateStorageProviderSettings(TargetPlatform platform, TargetPlatformVersion version)
        {
            // Returns default settings from the parameterless constructor, whatever platform and
            // version are given.
            return new SQLiteDatabaseSettings();
        }

        [DebuggerStepThrough]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        IStorage IStorageProvider.CreateStorage(string storageName, IStorageProviderSettings settings)
        {
            // Wraps the generic settings so the typed properties can be read; that constructor
            // asserts that settings and its Settings collection are non-null. The returned storage
            // is not disposed here and is handed to the caller, which is why the dispose warning
            // is suppressed.
            var sqliteDatabaseSettings = new SQLiteDatabaseSettings(settings);
            return new SQLiteDatabaseCF(storageName, sqliteDatabaseSettings.BackupAtStartup, sqliteDatabaseSettings.MaxSize, 
                sqliteDatabaseSettings.CheckMaxSize, sqliteDatabaseSettings.RootDirectory);
        }
        #endregion
    }
}
