/*
 * Provides a SQL Server CE backed implementation of the storage interfaces, registered through
 * platform factory attributes for WinCE and Win32. A single connection, guarded by the inherited
 * DatabaseAccessLock, is shared by all schema operations. Each schema change (add, drop, rename or
 * retype a column) first checks that the table is loaded and the column state allows the change,
 * then closes and reopens the connection, runs its ALTER statements and finally refreshes the
 * cached table info through EnsureTableInfo. Closing the connection also disposes every cached
 * command, so the command cache never outlives a connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using log4net;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
[PlatformFactory(typeof(SqlCeStorage), typeof(IStorage), null, 0)]
[PlatformFactoryUsage(TargetPlatform.WinCE, CpuArchitecture.All)]
[PlatformFactoryUsage(TargetPlatform.Win32, CpuArchitecture.All)]
[PlatformFactorySimulationUsage]
[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IDatabaseManagerLegacy, IStorageScheme, IStorageQuery
{
    /// <summary>
    /// Used as the Max Database Size when free disk space falls below this value, so the database
    /// is capped small on a nearly full disk.
    /// </summary>
    private const long MinFreeSpaceMb = 256; // minimum free space required for database functionality (required for temporary files)
    private const long MaxDatabaseSizeMb = 4000; // the maximum filesize (limited by SQL Server CE) in megabytes
    /// <summary>
    /// Lists user tables only; any table whose name starts with PELDEVIO_SYS is excluded.
    /// </summary>
    private const string TableListQuery = "SELECT table_name FROM information_schema.tables WHERE table_name NOT LIKE 'PELDEVIO_SYS%'";
    /// <summary>
    /// The table name is wrapped in brackets but not escaped, so a name containing a closing
    /// bracket would break the statement.
    /// </summary>
    private const string SelectAllQueryFormat = "SELECT * FROM [{0}]";

    #region Members

    /// <summary>
    /// Keyed case-insensitively using the current culture, so table names differing only in case
    /// share one entry.
    /// </summary>
    private readonly Dictionary<string, TableInfo> tableCache;
    private EventHandler createdHandler;
    private bool isOpen;

    private static string DatabaseFileExtension
    {
        get
        {
            return StringResolver.Resolve("", 62458);
        }
    }

    private string DatabaseConnectionString
    {
        get
        {
            // Recomputed on every read, so each connection gets a size limit based on the disk
            // space free at that moment.
            long freeDiskSpace = GetFreeDiskSpace() / (1024 * 1024); // convert bytes -> megabytes (using an power of two is closer to megabytes, but not exact)

            // determine the max. SQL Server DB file size
            long sqlServerMaxSize = freeDiskSpace < MinFreeSpaceMb ? MinFreeSpaceMb : MaxDatabaseSizeMb;

            // The escaped file path is used for both the data source and the temporary file
            // directory.
            return string.Format(CultureInfo.InvariantCulture, "Data Source = '{0}'; Max Database Size = {1}; Page Size = 4096; Max Buffer Size = 8; Temp File Directory = '{0}'; Default Lock Timeout = 120000; Flush Interval = 5", EscapedFilePath, sqlServerMaxSize);
        }
    }

    /// <summary>
    /// Holds prepared commands per key; DisposeCommands empties it whenever the connection is
    /// closed.
    /// </summary>
    private readonly Dictionary<string, SqlCeCommand> commandCache = new Dictionary<string, SqlCeCommand>();

    #endregion
    #region Construction & Cleanup

    public SqlCeStorage(string filePath, bool readOnly, int size, bool useUnicodeIfAvailable = false, string additionalConnectionString = null)
        : base(filePath, DatabaseFileExtension, readOnly, size, useUnicodeIfAvailable, additionalConnectionString)
    {
        PlatformID curPlatformId = Environment.OSVersion.Platform;
        if (curPlatformId == PlatformID.WinCE)
        {
            int curOSVersion = Environment.OSVersion.Version.Major;
            // Only WinCE major versions up to 7 are accepted; Win32 skips this check entirely.
            if (curOSVersion > 7)
            {
                throw new NotSupportedException(Strings.SYSTEM_VERSION_NOT_SUPPORTED);
            }
        }

        BakFileExtension = SqlCeDatabaseConstants.BakFileExtension;

        tableCache = new Dictionary<string, TableInfo>(StringComparer.CurrentCultureIgnoreCase);

        // create a new one
        Connection = new SqlCeConnection();

        AdditionalDatabaseFileExtensions = SqlCeDatabaseConstants.AdditionalDatabaseFileExtensions;
    }

    /// <summary>
    /// Closes all open database connections.
    /// </summary>
    protected override void CloseConnection()
    {
        // When no lock exists, the method returns without resetting the connection or disposing
        // commands.
        if (DatabaseAccessLock == null)
        {
            return;
        }

        // synchronize all database accesses
        lock (DatabaseAccessLock)
        {
            ResetConnection();
            DisposeCommands();
        }
    }

    private void DisposeCommands()
    {
        foreach (var statement in commandCache.Values)
        {
            // Null entries are skipped, but they are still removed by the Clear below.
            if (statement != null)
            {
                statement.Dispose();
            }
        }
        commandCache.Clear();
    }

    #endregion
    #region Storage implementation

    private List<string> GetColumnNames(string tableName)
    {
        if (String.IsNullOrEmpty(tableName))
        {
            // A null or empty name gives an empty list instead of a lookup.
            return new List<string>();
        }

        return GetColumnInfos(tableName).Select(c => c.ColumnName).ToList();
    }

    private string GetTableDefinition(string name)
    {
        return LoadTableMetadata(name).ColumnName;
    }

    private void AddColumn(string tableName, string columnName, Type columnType, bool notNull)
    {
        lock (DatabaseAccessLock)
        {
            bool tableLoaded = EnsureTableLoaded(tableName);
            if (!tableLoaded)
            {
                // An unloadable table or an already existing column makes the call a silent no-op,
                // so repeating it is harmless.
                return;
            }

            bool columnExists = HasColumn(tableName, columnName);
            if (columnExists)
            {
                return;
            }

            var sqlType = GetSqlTypeName(columnType);

            // The connection is cycled before the ALTER, the same way DropColumn does to flush
            // cached statements.
            CloseConnection();
            OpenDatabaseConnection();
            using (SqlCeTransaction trans = ((SqlCeConnection)Connection).BeginTransaction())
            {
                using (DbCommand command = CreateDbCommand())
                {
                    string nullable = notNull
                                          ? " NOT NULL "
                                          : String.Empty;
                    command.CommandText =
                        String.Format(
                            CultureInfo.InvariantCulture,
                            "ALTER TABLE [{0}] ADD [{1}] {2}" + nullable,
                            tableName, columnName, sqlType);
                    command.Transaction = trans;
                    // The result is ignored, so the transaction is committed even if the ALTER
                    // failed.
                    TryExecuteNonQuery(command);
                }
                trans.Commit(CommitMode.Immediate);
            }
            // Refreshes the cached column info so later HasColumn and GetColumnInfos calls see the
            // new column.
            EnsureTableInfo(tableName);
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DropColumn(string tableName, string columnName)
    {
        lock (DatabaseAccessLock)
        {
            bool isTableLoaded = EnsureTableLoaded(tableName);
            if (!isTableLoaded)
            {
                return;
            }

            bool hasColumn = HasColumn(tableName, columnName);
            if (!hasColumn)
            {
                return;
            }

            // need to close the SSCE connection to clear the entire statement cache (to flush cached statements)
            CloseConnection();
            OpenDatabaseConnection();

            using (var command = CreateDbCommand())
            {
                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture, "ALTER TABLE [{0}] DROP COLUMN [{1}]", tableName, columnName);
                TryExecuteNonQuery(command);
            }
            EnsureTableInfo(tableName);
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void RenameColumn(string tableName, string oldColumnName, string newColumnName, Type columnType = null)
    {
        // These checks run before the lock is taken; the column is looked up again under the lock
        // below.
        if (!EnsureTableLoaded(tableName))
        {
            return;
        }

        if (!HasColumn(tableName, oldColumnName))
        {
            return;
        }

        ValidateContainsNoSemicolon(newColumnName, StringResolver.Resolve("", 62665));

        lock (DatabaseAccessLock)
        {
            // Column names are compared with ordinal equality here, so a case mismatch returns
            // without renaming.
            ColumnInfo column = GetColumnInfos(tableName).FirstOrDefault(c => c.ColumnName == oldColumnName);
            if (column == null)
            {
                return;
            }

            // Without columnType the new column keeps the old column's SQL type; with it, the
            // rename also changes the type.
            string sqlType = columnType == null ? column.SqlColumnTypeName : GetSqlTypeName(columnType);

            CloseConnection();
            OpenDatabaseConnection();
            using (var command = CreateDbCommand())
            {
                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture, StringResolver.Resolve("", 61362), tableName, newColumnName, sqlType);
                TryExecuteNonQuery(command);

                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture, StringResolver.Resolve("", 63298), tableName, newColumnName, oldColumnName);
                // A failure of this second statement is only logged; the third statement still
                // runs afterwards.
                if (!TryExecuteNonQuery(command))
                {
                    Log.Warn(string.Format(
                        CultureInfo.InvariantCulture, StringResolver.Resolve("", 61378), oldColumnName, newColumnName));
                }

                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture, StringResolver.Resolve("", 63291), tableName, oldColumnName);
                TryExecuteNonQuery(command);
            }
            EnsureTableInfo(tableName);
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void EnsureTableSchema(string tableName, string columnName, Type columnType)
    {
        // Both identifiers are validated before any SQL is built from them.
        ValidateIdentifier(tableName);
        ValidateIdentifier(columnName);

        lock (DatabaseAccessLock)
        {
            var sqlType = GetSqlTypeName(columnType);

            CloseConnection();
            OpenDatabaseConnection();

            bool succeeded;
            using (var command = CreateDbCommand())
            {
                command.CommandText = string.Format(
                    CultureInfo.InvariantCulture, StringResolver.Resolve("", 60192), tableName, columnName);
                // Each of the three statements runs only if the one before it succeeded; the first
                // failure skips the rest.
                succeeded = TryExecuteNonQuery(command);

                if (succeeded)
                {
                    command.CommandText = string.Format(
                        CultureInfo.InvariantCulture, StringResolver.Resolve("", 59608), tableName, columnName, sqlType);
                    succeeded = TryExecuteNonQuery(command);
                }

                if (succeeded)
                {
                    command.CommandText = string.Format(
                        CultureInfo.InvariantCulture, StringResolver.Resolve("", 60067), tableName, columnName);
                    succeeded = TryExecuteNonQuery(command);
                }
            }

            if (succeeded)
            {
                EnsureTableInfo(tableName);
                return;
            }

            // Fallback: renaming to a temporary column and back with columnType recreates the
            // column with the requested type; RenameColumn takes the same lock again, which the
            // reentrant Monitor lock allows.
            string temporaryColumnName = StringResolver.Resolve("", 60028);
            RenameColumn(tableName, columnName, temporaryColumnName, columnType);
            RenameColumn(tableName, temporaryColumnName, columnName, columnType);
        }
    }

    private bool ColumnMatches(string tableName, string columnName, Type columnType)
    {
        Func<ColumnInfo, bool> byName = c => c.ColumnName == columnName;
        Func<ColumnInfo, bool> byType = c => IsColumnOfType(columnType, c);

        if (EnsureTableLoaded(tableName) == false)
        {
            // An unloadable table is reported as matching, so callers see no change needed.
            return true;
        }

        if (GetColumnNames(tableName).Contains(columnName) == false)
        {
            return false;
        }

        // Looks up the first column with the exact name and reports whether its SQL type equals
        // the one mapped from columnType; if none is found, FirstOrDefault gives false.
        return GetColumnInfos(tableName)
            .Where(byName)
            .Select(byType)
            .FirstOrDefault();
    }

    private static bool IsColumnOfType(Type columnType, ColumnInfo column)
    {
        // Compares type name strings exactly, so any difference in how the type name is written
        // counts as a mismatch.
        return column.SqlColumnTypeName == GetSqlTypeName(columnType);
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DeleteItem(IStorableItem collection)
    {
        lock (DatabaseAccessLock)
        {
            // The lock is taken before the null checks, so even a null or nameless item waits for
            // other database work to finish.
            if (collection == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(collection.TableName))
            {
                return;
            }

            OpenDatabaseConnection();
            using (var command = CreateDbCommand())
            {
                command.CommandText = BuildCreateTableScript(collection);
                TryExecuteNonQuery(command);
            }

            // Runs after the command above and before the table schema is reloaded.
            CreateIndexesForItem(collection);
            LoadTableSchema(collection.TableName);
        }
    }
    #endregion
}
