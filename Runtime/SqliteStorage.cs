/*
 * Implements the storage interfaces over a single SQLite database file, and is registered through
 * a platform factory attribute for Windows on any CPU. The constructor creates two connections to
 * the same file, one read-write and one read-only, and hands them to CommonDatabaseBase through
 * the overridden connection properties. Column changes (add, drop, rename) each take
 * DatabaseAccessLock, return early when the table or column is not in the expected state, run
 * their SQL inside a transaction, and then refresh the cached table info through EnsureTableInfo.
 * Drop and rename also close and reopen the connection first, and rewrite the index records
 * afterwards through WritePropertyRows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Storage.Providers.CommonDatabase;
using Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
[PlatformFactory(typeof(SqliteStorage), typeof(IStorage), null, 0)]
[PlatformFactoryUsage(TargetPlatform.Windows, CpuArchitecture.AnyCPU)]
[CopyToOutput("System.Data.SQLite.dll", false, false, CpuArchitecture.AnyCPU)]
[CopyToOutput("SQLite.Interop.117.dll", false, false, CpuArchitecture.x86 | CpuArchitecture.x64)]
[EditorBrowsable(EditorBrowsableState.Never)]
internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IStorageScheme, IStorageQuery, IDatabaseManagerLegacy
{
    /// <summary>
    /// Tables whose names start with PELDEVIO_SYS are left out of the listing, and the rest come
    /// back sorted by name.
    /// </summary>
    private const string SelectAllTableNamesSql = @"SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'PELDEVIO_SYS%' ORDER BY name";
    private const string SelectAllFromTableSql = @"SELECT * FROM [{0}]";
    private const string IndexPrefix = @"Idx_";
    private const string AlterTableSql = @"ALTER TABLE [{0}] ADD COLUMN [{1}] {2}";
    /// <summary>
    /// Placeholders: {0} is the table, {1} the column definitions for the new table, {2} the
    /// columns to copy; the old table is dropped and the copy takes its name.
    /// </summary>
    private const string AltertTableDropColumnSql = @"CREATE TABLE [{0}_New] ({1}); INSERT INTO [{0}_New] SELECT [{2}] FROM [{0}]; DROP TABLE [{0}]; ALTER TABLE [{0}_New] RENAME TO [{0}];";
    private const string IndexCheckSql = @"SELECT name FROM sqlite_master WHERE type='table' AND name='{0}'";
    private const string CreateIndexSql = @"CREATE INDEX [{0}] ON [{1}]([{2}] {3})";  // 0 - Index name, 1 - Table name, 2 - column name, 3 - SortOrder (ASC/DESC)
    private const string GetIndexDataSql = @"SELECT tbl_name, sql FROM sqlite_master WHERE type = 'index' AND tbl_name = '{0}'";
    private const string DropTableSql = @"DROP TABLE [{0}]";
    private const string InsertIntoTableSql = @"INSERT INTO [{0}]";
    private const string DeleteFromSql = @"DELETE FROM [{0}]";
    private const string IncrementalVacuumCommand = @"PRAGMA incremental_vacuum";
    private const string FreeListCountCommand = @"PRAGMA freelist_count";
    private const string TempStoreDirectoryCommand = @"PRAGMA temp_store_directory = '{0}'";  // 0 - value
    private const char ParameterCharacter = '@';
    private const string ParameterName = "@p";

    private readonly Dictionary<string, string> m_CreateTableSql;
    /// <summary>
    /// Keys compare case-insensitively under the current culture, so "Orders" and "orders" share
    /// one entry.
    /// </summary>
    private readonly Dictionary<string, TableInfo> m_TableInfo;
    private DbConnection m_ReadWriteConnection;
    private DbConnection m_ReadOnlyConnection;
    private int m_Counter;

    private event EventHandler OnUpdated;

    /// <summary>
    /// Both connections are only constructed here, not opened; methods below call
    /// OpenDatabaseConnection before they use one.
    /// </summary>
    public SqliteStorage(string databaseFileFullPath, bool readOnly, int databaseCacheSize, bool useVacuum, string tempStoreDirectory = null) : base(databaseFileFullPath, DatabaseEngineName, readOnly, databaseCacheSize, useVacuum, tempStoreDirectory)
    {
        BakFileExtension = ".sqlite.bak";
        AdditionalDatabaseFileExtensions = SQLiteDatabaseConstantsCF.AdditionalDatabaseFileExtensions;
        m_TableInfo = new Dictionary<string, TableInfo>(StringComparer.CurrentCultureIgnoreCase);
        CreateConnection();
        CreateReadOnlyConnection();
    }

    #region Overrides of CommonDatabaseBase
    private static string DatabaseEngineName
    {
        get { return @"SQLite"; }
    }
    #endregion Overrides of CommonDatabaseBase


    #region ReadOnly/ReadWrite connection support

    protected sealed override DbConnection ReadWriteConnection
    {
        get { return m_ReadWriteConnection; }
    }

    protected sealed override DbConnection ReadOnlyConnection
    {
        get { return m_ReadOnlyConnection; }
    }

    private string GetConnectionString()
    {
        // The escaped file path is placed into the shared format string using invariant culture,
        // so the connection string does not depend on the thread's locale.
        return String.Format(CultureInfo.InvariantCulture, SQLiteDatabaseConstantsCF.OpenDatabaseConnectionFormatCF, EscapedFilePath);
    }

    private void CreateConnection()
    {
        m_ReadWriteConnection = new SQLiteConnection(GetConnectionString());
    }

    private void CreateReadOnlyConnection()
    {
        // Appends the read-only parameter to the same connection string, so both connections point
        // at the same file.
        m_ReadOnlyConnection = new SQLiteConnection(GetConnectionString() + SQLiteDatabaseReadOnlyParameter.GetReadOnlyParameter());
    }
    #endregion ReadOnly/ReadWrite connection support


    #region Inherited from CommonDatabaseBase

    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_ReadWriteConnection", Justification = "It is disposed in base.Dispose()")]
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_ReadOnlyConnection", Justification = "It is disposed in base.Dispose()")]
    public override void Dispose()
    {
        // The base teardown runs first, and the database directory is deleted only after it.
        base.Dispose();
        DeleteDatabaseDirectory();
    }

    [DebuggerStepThrough]
    public void Backup(string filename)
    {
        CopyDatabase(filename);
    }

    protected override void CloseConnection(bool ignoreThreadID = false, bool ignoreLock = false)
    {
        // With no lock object there is nothing to synchronise on, so closing is skipped entirely.
        if (DatabaseAccessLock == null)
            return;
        lock (DatabaseAccessLock)
        {
            CloseConnection2(ignoreThreadID, ignoreLock);
        }
    }

    /// <summary>
    /// Target names come from the ColumnInfo list and source names from the array. For table T,
    /// columns A,B and names A,B the result is "INSERT INTO T[A, B] SELECT A, B FROM [T]".
    /// </summary>
    private static string BuildInsertStatementByName(string tableName, string[] columnNames, IEnumerable<ColumnInfo> columns)
    {
        var cols = string.Join(@", ", columns.Select(c => c.ColumnName).ToArray());
        var names = string.Join(@", ", columnNames);
        return string.Format(CultureInfo.InvariantCulture, @"INSERT INTO {0}[{1}] SELECT {2} FROM [{0}]", tableName, cols, names);
    }

    private List<string> GetColumnNames(string tableName)
    {
        // A null or empty table name gives an empty list and no schema query is made.
        return string.IsNullOrEmpty(tableName) ? new List<string>(0) : GetTableColumns(tableName).Select((o) => o.ColumnName).ToList();
    }

    private string FindIntegerPrimaryKey(string tableName)
    {
        // Returns the name of the first column that is both a primary key and typed Int64. If no
        // column qualifies, it returns an empty string.
        using (var ci = GetTableColumns(tableName).Where((e) => e.ColumnType == typeof(Int64) && e.IsPrimaryKey).GetEnumerator())
        {
            while (ci.MoveNext())
                return ci.Current.ColumnName;
        }
        return string.Empty;
    }

    private void AddColumnByName(string tableName, string columnName, Type columnType, bool updateColumnInfo)
    {
        lock (DatabaseAccessLock)
        {
            // Both checks make the call a no-op when the table is missing or the column is already
            // there, so calling it twice adds the column once.
            if (!TableExists(tableName))
                return;
            if (HasColumn(tableName, columnName))
                return;
            var columnTypeSql = GetSqlTypeName(columnType);
            OpenDatabaseConnection(false);

            using (var transaction = GetConnection(false).BeginTransaction())
            {
                using (var cmd = CreateCommandSafe())
                {
                    // When updateColumnInfo is set, GetColumnInfoSql is appended after a
                    // semicolon, so both statements run as one command inside the same
                    // transaction.
                    cmd.CommandText = string.Format(CultureInfo.InvariantCulture,
                                            SQLiteDatabaseConstantsCF.AlterTableSqlCF + (!updateColumnInfo ? "" : "; " + GetColumnInfoSql),
                                            tableName, columnName, columnTypeSql);
                    cmd.Transaction = transaction;
                    TryExecuteNonQuery(cmd);
                }
                transaction.Commit();
            }
            // Runs after the commit, so the cached table info reflects the new column.
            EnsureTableInfo(tableName);
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DropColumnByName(string tableName, string columnName)
    {
        lock (DatabaseAccessLock)
        {
            if (!TableExists(tableName))
                return;
            if (!HasColumn(tableName, columnName))
                return;
            var columns = GetTableColumns(tableName);
            // This sequence is lazy and is enumerated twice when the insert statement is built
            // below, each time over the columns already fetched.
            var remainingColumns =  columns.Where((ci) => ci.ColumnName != columnName);
            // https://www.sqlite.org/faq.html#q11
            // section 11 - How do I add or delete columns from an existing table in SQLite? and https://www.sqlite.org/lang_altertable.html
            // the documented way to 'drop' a column from a table is to recrate the table and copy the data to it, without the column
            CloseConnection();
            // The connection is closed and reopened read-write before the transaction starts.
            OpenDatabaseConnection(false);
            var transaction = GetConnection(false).BeginTransaction();
            try
            {
                // Index records are read before the change, and the ones on the dropped column are
                // filtered out. The rest are written back after the commit.
                var tables = QueryIndexRecords(tableName);
                tables = tables.Where((t) => t.ColumnName != columnName);
                using (var cmd = CreateCommandSafe())
                {
                    cmd.CommandText = BuildInsertStatementByName(tableName, remainingColumns.Select((ci) => ci.ColumnName).ToArray(), remainingColumns);
                    cmd.Transaction = transaction;
                    TryExecuteNonQuery(cmd);
                }
                transaction.Commit();
                EnsureTableInfo(tableName);
                WritePropertyRows(tables);
            }
            catch (StorageException ex)
            {
                // Only StorageException and SQLiteException are rolled back here. Any other
                // exception propagates, and the finally block still disposes the transaction.
                RollbackTransaction(transaction, ex);
            }
            catch (SQLiteException ex)
            {
                RollbackTransaction(transaction, ex);
            }
            finally
            {
                if (transaction != null) transaction.Dispose();
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void RenameColumnByName(string tableName, string columnName, string newColumnName, Type type = null)
    {
        // The existence checks and the name validation run before the lock is taken. An invalid
        // new name fails before any schema work starts.
        if (!TableExists(tableName))
            return;
        if (!HasColumn(tableName, columnName))
            return;
        ValidateSafeText(newColumnName, @"newColumnName");
        lock (DatabaseAccessLock)
        {
            var columns = GetTableColumns(tableName);
            // Captured before the column object is changed below, so this list keeps the old
            // names, which become the SELECT side of the copy.
            var columnNames = columns.Select((ci) => ci.ColumnName).ToList();
            var column = columns.First((ci) => ci.ColumnName == columnName);
            // When no type is given, the column keeps its current SQL type name. The CLR type is
            // then derived back from whichever SQL name is used.
            var typeSql = type == null ? column.SqlColumnTypeName : GetSqlTypeName(type);
            // Changes the ColumnInfo in the columns list in place, so building the insert from
            // that list selects from the old name into the new one.
            column.ColumnName = newColumnName;
            column.ColumnType = ResolveClrType(typeSql);
            column.SqlColumnTypeName = typeSql;
            CloseConnection();
            OpenDatabaseConnection(false);
            var transaction = GetConnection(false).BeginTransaction();
            try
            {
                var tables = QueryIndexRecords(tableName);
                // Index records on the renamed column are given the new name before they are
                // written back after the commit.
                tables.Where((t) => t.ColumnName == columnName).ToList().ForEach(t => { t.SetNewColumnName(newColumnName); t.SetNewSqlColumnTypeName(newColumnName); });
                using (var cmd = CreateCommandSafe())
                {
                    cmd.CommandText = BuildInsertStatementByName(tableName, columnNames.ToArray(), columns);
                    cmd.Transaction = transaction;
                    TryExecuteNonQuery(cmd);
                }
                transaction.Commit();
                EnsureTableInfo(tableName);
                WritePropertyRows(tables);
            }
            catch (StorageException ex)
            {
                RollbackTransaction(transaction, ex);
            }
            catch (SQLiteException ex)
            {
                RollbackTransaction(transaction, ex);
            }
            finally
            {
                if (transaction != null) transaction.Dispose();
            }
        }
    }

    private bool ColumnMatchesType(string tableName, string columnName, Type columnType)
    {
        // A missing table counts as a match. A table that exists but lacks the column counts as a
        // mismatch.
        if (!TableExists(tableName))
            return true;
        ValidateIdentifier(columnName);
        if (!GetColumnNames(tableName).Contains(columnName))
            return false;
        // The first column with an exactly equal name decides the result through
        // ColumnTypeMatches.
        foreach (var column in GetTableColumns(tableName))
            if (column.ColumnName == columnName)
                return ColumnTypeMatches(columnType, column);
        return false;
    }
    #endregion Inherited from CommonDatabaseBase
}
