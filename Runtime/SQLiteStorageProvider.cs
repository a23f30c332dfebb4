/*
 * Implements the SQLite storage provider for the Windows CF platform and registers it through
 * platform-factory attributes. Most members report fixed metadata or pass size estimates straight
 * to SqLiteDatabaseCommonCF. Creating storage wraps the incoming settings in
 * SqliteProviderSettings and copies its backup-at-startup, maximum-size, size-check and
 * root-directory values into a new SqliteStorage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using Core.Api.Tools;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Storage.Common;
using Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Settings;
using Storage.Tools;
using Core.Utilities.Assertion;

#region Classes

/// <summary>
/// Copies the named DLL to output for every CPU architecture, and lets the platform factory build
/// this class when ISQLiteStorageProvider is requested.
/// </summary>
[CopyToOutput("SQLiteDatabaseCommonCF.dll", false, false, CpuArchitecture.All)]
[DependentUpon(typeof(StorageToolCF))]
[PlatformFactoryUsage(TargetPlatform.WindowsCF, CpuArchitecture.All)]
[PlatformFactory(typeof(SqliteStorageProvider), typeof(ISQLiteStorageProvider), null, 0)]
internal sealed class SqliteStorageProvider : ISQLiteStorageProvider
{
  #region Constants

  /// <summary>
  /// Compared for equality, not as a lower bound: major version 1 is supported and 2 is not.
  /// </summary>
  private const int _MinimumDotNetMajorVersion = 1;

  #endregion Constants

  #region Methods

  #region Methods - static

  private static Boolean InternalSupportsTargetMain(Int32 dotNetMajorVersion)
  {
    return dotNetMajorVersion == _MinimumDotNetMajorVersion;
  }

  /// <summary>
  /// The new storage is handed to the caller, who then owns it and must dispose it.
  /// </summary>
  [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
  private static IStorage InternalCreateStorageMain(String location, IStorageProviderSettings settings)
  {
    // The wrapper's constructor asserts that settings and its Settings collection are not null.
    var portableSQLiteStorageProviderSettings = new SqliteProviderSettings(settings);
    return new SqliteStorage(location, portableSQLiteStorageProviderSettings.BackupAtStartup, portableSQLiteStorageProviderSettings.MaxSize, portableSQLiteStorageProviderSettings.CheckMaxSize, portableSQLiteStorageProviderSettings.RootDirectory);
  }

  #endregion Methods - static

  #region Methods - non-static

  #region Methods - non-static (Public)

  #region Methods - non-static (Public, ISQLiteStorageProvider)

  string IStorageProvider.DisplayName { get { return "SQLite (Windows CF)"; } }
  String IStorageProvider.FileExtension { get { return ".bsqlite"; } }
  String[] IStorageProvider.ReferencedAssemblies { get { return new String[] { ResourceStringDecoder.Decode("", 63199) }; } }

  [DebuggerStepThrough]
  Boolean IStorageProvider.IsSupportedByTarget(Int32 dotNetMajorVersion, Int32 dotNetMinorVersion)
  {
    return InternalSupportsTargetMain(dotNetMajorVersion);
  }

  [DebuggerStepThrough]
  IStorageProviderSettings IStorageProvider.CreateStorageProviderSettings(Int32 dotNetMajorVersion, Int32 dotNetMinorVersion)
  {
    // Returns default settings whatever the version arguments are.
    return new SqliteProviderSettings();
  }

  [DebuggerStepThrough]
  IStorage IStorageProvider.CreateStorage(String location, IStorageProviderSettings settings)
  {
    return InternalCreateStorageMain(location, settings);
  }

  [DebuggerStepThrough]
  Int64 IStorageProvider.AdditionalDatabaseFileMaxSize(Int64 databaseMaxSize)
  {
    return SqLiteDatabaseCommonCF.AdditionalDatabaseFileMaxSize(databaseMaxSize);
  }

  [DebuggerStepThrough]
  Int64 IStorageProvider.EstimatedDatabaseTableSize(IEnumerable<IStorageColumnType> columnGroup, Int64 recordCount, Int64 defaultMaximumStringLength, Int64 defaultMaximumDataLength)
  {
    return SqLiteDatabaseCommonCF.EstimatedDatabaseTableSize(columnGroup, recordCount, defaultMaximumStringLength, defaultMaximumDataLength);
  }

  [DebuggerStepThrough]
  Int64 IStorageProvider.EstimatedDatabaseEmptySize(Int64 numberOfEstimatedTables, Int64 defaultMaximumStringLength, Int64 defaultMaximumDataLength)
  {
    return SqLiteDatabaseCommonCF.EstimatedDatabaseEmptySize(numberOfEstimatedTables, defaultMaximumStringLength, defaultMaximumDataLength);
  }

  [DebuggerStepThrough]
  Int64 IStorageProvider.EstimatedDatabaseRowSize(IEnumerable<IStorageColumnType> columnGroup, Int64 counter)
  {
    return SqLiteDatabaseCommonCF.EstimatedDatabaseRowSize(columnGroup, counter);
  }

  #endregion Methods - non-static (Public, ISQLiteStorageProvider)

  #endregion Methods - non-static (Public)

  #endregion Methods - non-static

  #endregion Methods
}
#endregion Classes
