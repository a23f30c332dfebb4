/*
 * Makes SQLite storage available to the platform factory for desktop targets.
 * SQLiteDatabaseProvider answers the IStorageProvider queries and builds storage, and
 * SQLiteDatabase is the IStorage instance it returns. Size estimates are passed unchanged to
 * SqLiteDatabaseCommonCF, so the provider adds no sizing logic of its own. To create storage, the
 * provider wraps the generic provider settings as SQLiteDatabaseSettings and passes four of their
 * values, plus the storage name, to the SQLiteDatabase constructor.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase.Settings;
using Peldevio.ApplicationFramework.Storage.Settings;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    /// <summary>
    /// Registers SQLiteDatabase as the IStorage implementation for desktop on any CPU architecture,
    /// and also marks it for simulation use.
    /// </summary>
    [PlatformFactory(typeof(Providers.SQLiteDatabase.SQLiteDatabase),
        typeof(Peldevio.ApplicationFramework.Storage.Common.IStorage))]
    [PlatformFactoryUsage(TargetPlatform.Desktop, CpuArchitecture.Any)]
    [PlatformFactorySimulationUsage]
    [CopyToOutput("SQLite.Interop.dll", false)]
    [CopyToOutput("System.Data.SQLite.dll", true)]
    [EditorBrowsable(EditorBrowsableState.Never)]

    internal sealed class SQLiteDatabase :  SQLiteDatabaseCF
    {
        /// <summary>
        /// Every argument goes straight to the base class. rootDirectory is null when omitted, but
        /// CreateStorage below always passes it explicitly.
        /// </summary>
        public SQLiteDatabase(string name, bool backupAtStartup, int maxSize, bool checkMaxSize, string rootDirectory = null)
            : base(name, backupAtStartup, maxSize, checkMaxSize, rootDirectory)
        {
        }
    }
    
    /// <summary>
    /// Registers this provider under ISQLiteStorageProvider with the same desktop, any-CPU and
    /// simulation usage as SQLiteDatabase above.
    /// </summary>
    [PlatformFactory(typeof(Providers.SQLiteDatabase.SQLiteDatabaseProvider), typeof (Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase.ISQLiteStorageProvider))]
    [PlatformFactoryUsage(TargetPlatform.Desktop, CpuArchitecture.Any)]
    [PlatformFactorySimulationUsage]
    [CopyToOutput("SQLiteDatabaseCF.dll", false)]
    [CopyToOutput("SQLiteDatabaseCommonCF.dll", false)]
    public class SQLiteDatabaseProvider : ISQLiteStorageProvider, IStorageProvider
    {
        public SQLiteDatabaseProvider() { }

        private static bool IsSupportedByTarget(TargetPlatform platform)
        {
            // Support depends on the platform alone, so Desktop and CompactFramework both qualify
            // here even though the factory attributes above name only Desktop.
            return platform == TargetPlatform.Desktop
                || platform == TargetPlatform.CompactFramework;
        }

        string IStorageProvider.DisplayName
        {
            get { return "SQLite Database"; }
        }

        string IStorageProvider.FileExtension
        {
            get { return "db"; }
        }

        /// <summary>
        /// Builds a new array on each read, so a caller that edits the returned array does not
        /// change later results.
        /// </summary>
        string[] IStorageProvider.ReferencedAssemblies
        {
            get
            {
                return new string[] { "System.Data.SQLite.dll" };
            }
        }

        [DebuggerStepThrough]
        long IStorageProvider.AdditionalDatabaseFileMaxSize(long diskSize)
        {
            // Passes the call through unchanged; none of the estimate members check or adjust
            // their arguments.
            return SqLiteDatabaseCommonCF.AdditionalDatabaseFileMaxSize(diskSize);
        }

        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseTableSize(IEnumerable<IStorageColumnType> columnTypes,
                                                          long numberOfRows, long additionalTextLengthPerRow, long numberOfIndices)
        {
            return SqLiteDatabaseCommonCF.EstimatedDatabaseTableSize(columnTypes, numberOfRows, additionalTextLengthPerRow, numberOfIndices);
        }

        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseEmptySize(long numberOfTables, long numberOfIndices, long pageSize)
        {
            return SqLiteDatabaseCommonCF.EstimatedDatabaseEmptySize(numberOfTables, numberOfIndices, pageSize);
        }


        [DebuggerStepThrough]
        long IStorageProvider.EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnTypes,
                                                        long additionalTextLength)
        {
            return SqLiteDatabaseCommonCF.EstimatedDatabaseRowSize(columnTypes, additionalTextLength);
        }

        [DebuggerStepThrough]
        bool IStorageProvider.IsSupportedByTarget(TargetPlatform platform, TargetPlatformVersion version)
        {
            // The version argument is dropped, so every version of a supported platform is
            // accepted.
            return IsSupportedByTarget(platform);
        }

        [DebuggerStepThrough]
        IStorageProviderSettings IStorageProvider.CreateStorageProviderSettings(TargetPlatform platform,
                                                                               TargetPlatformVersion version)
        {
            // Returns default settings whatever the platform and version are.
            return new SQLiteDatabaseSettings();
        }

        [DebuggerStepThrough]
        IStorage IStorageProvider.CreateStorage(string storageName,
                                                       IStorageProviderSettings settings)
        {
            return CreateStorage(storageName, settings);
        }

        private static IStorage CreateStorage(string storageName, IStorageProviderSettings settings)
        {
            // The wrapping constructor asserts that settings and its Settings collection are
            // non-null, so a null argument is caught here, before any database object is built.
            SQLiteDatabaseSettings sqliteSettings = new SQLiteDatabaseSettings(settings);
            // The storage name becomes the database name. The other four values are read from the
            // wrapped settings and passed in the constructor's parameter order.
            return new SQLiteDatabase(storageName,
                                      sqliteSettings.BackupAtStartup,
                                      sqliteSettings.MaxSize,
                                      sqliteSettings.CheckMaxSize,
                                      sqliteSettings.RootDirectory);
        }
    }
}
