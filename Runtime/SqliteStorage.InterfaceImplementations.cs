/*
 * Adapts one SQLite-backed database object to several storage interfaces through explicit
 * interface implementations, and builds a CREATE TABLE statement from a StorageDataTable schema.
 * Nearly every interface member forwards to a CommonDatabaseBase member or to another member of
 * this partial class. Because IStorage.Scheme and IStorage.Query both return this, callers reach
 * schema, query and queued operations all on the same instance and connection state. Queued
 * operations wrap the caller's action in a closure that receives this instance as IStorageQuery,
 * so queued work runs through the same query members. The CODE_ANALYSIS define keeps the
 * SuppressMessage attributes in the compiled assembly, because SuppressMessageAttribute is
 * conditional on that symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IStorageScheme, IStorageQuery, IDatabaseManagerLegacy
{
    /// <summary>
    /// Builds the statement column by column as " name type suffix, ", trims the final separator
    /// and closes the parenthesis, giving "create table if not exists T ( a ..., b ... ) ". With no
    /// columns nothing is trimmed, because the text ends in "(", and the result is "create table if
    /// not exists T ( ) ".
    /// </summary>
    private string BuildCreateTableSql(StorageDataTable storageDataTable)
    {
        string sql = "create table if not exists "; // Though we could potentially have an overload flag for the GetCreateTableSql() function, we keep the IF NOT EXISTS part which is safer in concurrent environments.
        sql += storageDataTable.DataTable.TableName;
        sql += " (";

        // An entry in ColumnTypes replaces the DataColumn's own type. ToDictionary throws
        // ArgumentException if two entries share a Name.
        Dictionary<string, IStorageColumnType> columnTypeDictionary = null;
        if (storageDataTable.ColumnTypes != null)
            columnTypeDictionary = storageDataTable.ColumnTypes.ToDictionary(item => item.Name);

        foreach (DataColumn column in storageDataTable.DataTable.Columns)
        {
            Type type;
            bool addNotNull = false;
            string putInFront = string.Empty;
            // Starts from the DataTable's primary key and AutoIncrement flag. An override entry
            // can only turn primary-key status on, never off.
            bool primaryKey = IsPrimaryKeyColumn(column, storageDataTable.DataTable.PrimaryKey);
            bool addAutoIncrement = column.AutoIncrement;

            if (columnTypeDictionary != null && columnTypeDictionary.ContainsKey(column.ColumnName))
            {
                var storageColumnType = columnTypeDictionary[column.ColumnName];
                type = storageColumnType.DataType;

                if (storageColumnType.IsPrimaryKey == true)
                {
                    primaryKey = true;
                    // The override's auto-increment flag replaces the column's only when the
                    // override marks the column as primary key. An override with IsPrimaryKey
                    // false or null keeps the column's own AutoIncrement value.
                    addAutoIncrement = storageColumnType.IsAutoIncrement;
                }
            }
            else
                type = column.DataType;

            string translatedType = GetSqlTypeName(type);

            sql += " " + column.ColumnName + " ";

            if (primaryKey)
            {
                // For an auto-increment key column there are two outcomes. If the type name
                // matches the decoded string, " NOT NULL " is added and the type and the suffix
                // below follow. Otherwise addNotNull is set, the type name is dropped, and the
                // column becomes just "name PRIMARY KEY ".
                if (addAutoIncrement)
                {
                    if (translatedType.Equals(ResourceStringDecoder.Decode("", 59850)))
                        putInFront += " NOT NULL ";
                    else
                    {
                        addNotNull = true;
                        putInFront += " PRIMARY KEY ";
                    }
                }

                if (!addNotNull)
                    putInFront += ResourceStringDecoder.Decode("", 57961);
            }

            // When addNotNull is set, the translated type is left out entirely. An empty type name
            // is also skipped, leaving the column untyped.
            if (!addNotNull)
                if (!string.IsNullOrEmpty(translatedType))
                    sql += translatedType;

            if (!string.IsNullOrEmpty(putInFront))
                sql += putInFront;

            sql += ", ";
        }
        // TrimEnd removes every trailing comma and space, including the trailing space of the last
        // column's suffix, so the closing " ) " follows the last word directly.
        sql = sql.TrimEnd(new char[] { ',', ' ' });

        sql += " ) ";
        return sql;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    string IStorage.Name
    {
        [DebuggerStepThrough]
        get { return base.Name; }
    }

    long IStorage.Size
    {
        get { return StorageSize; }
    }

    bool IStorage.SupportsDisk
    {
        // Reported as constant capabilities: disk support and page-size support are always true
        // here.
        get { return true; }
    }

    ulong IStorage.DiskSize
    {
        get { return base.DiskSize; }
        set { base.DiskSize = value; }
    }

    Func<string, ulong> IStorage.FreeDiskSpaceFunc
    {
        get { return base.FreeDiskSpaceFunc; }
        set { base.FreeDiskSpaceFunc = value; }
    }

    bool IStorage.SupportsSettingPageSize
    {
        get { return true; }
    }

    /// <summary>
    /// PageSize reads and writes CacheSize, so a value set through IStorage is what CacheSize then
    /// returns.
    /// </summary>
    int IStorage.PageSize
    {
        get { return this.CacheSize; }
        set { this.CacheSize = value; }
    }

    int IStorage.FlushInterval
    {
        // Always reports zero and has no setter.
        get { return 0; }
    }

    bool IStorage.BackupAtStartup
    {
        [DebuggerStepThrough]
        get { return base.BackupAtStartup; }
    }

    BackupResult IStorage.LatestBackupResult
    {
        [DebuggerStepThrough]
        get { return base.LatestBackupResult; }
    }

    [DebuggerStepThrough]
    RestoreBackupResult IStorage.RestoreBackup(string backupFileName)
    {
        return base.RestoreBackup(backupFileName);
    }

    bool IStorage.SupportsRepair
    {
        // Repair and Upgrade below always throw NotImplementedException, so callers should check
        // SupportsRepair and SupportsUpgrade, which are always false, before calling them.
        get { return false; }
    }

    bool IStorage.SupportsCleanup
    {
        get { return SupportsCleanup; }
    }

    bool IStorage.SupportsUpgrade
    {
        get { return false; }
    }

    bool IStorage.RepairNeedsRootSpace
    {
        // Throws on every read; no value is ever returned.
        get { throw new NotImplementedException(ResourceStringDecoder.Decode("", 57402)); }
    }

    IStorageScheme IStorage.Scheme
    {
        get { return this; }
    }

    IStorageQuery IStorage.Query
    {
        get { return this; }
    }

    /// <summary>
    /// Subscriptions are stored in the base class's handlers, so errors raised by base code reach
    /// IStorage subscribers.
    /// </summary>
    event EventHandler<StorageErrorEventArgs> IStorage.Error
    {
        add { base.ErrorEventHandler += value; }
        remove { base.ErrorEventHandler -= value; }
    }

    event EventHandler<StorageErrorRestoredEventArgs> IStorage.ErrorRestored
    {
        add { base.ErrorRestoredEventHandler += value; }
        remove { base.ErrorRestoredEventHandler -= value; }
    }

    event EventHandler IStorage.Created
    {
        // Created subscribers are attached to ChangeNotified and are called whenever that event is
        // raised.
        add { ChangeNotified += value; }
        remove { ChangeNotified -= value; }
    }

    [DebuggerStepThrough]
    void IStorage.Delete()
    {
        base.DeleteDatabase();
    }

    [DebuggerStepThrough]
    bool IStorage.Exists()
    {
        return base.DatabaseExists();
    }

    [DebuggerStepThrough]
    bool IStorage.InternalBackupExists()
    {
        return base.InternalDatabaseBackupExists();
    }

    [DebuggerStepThrough]
    void IStorage.Open()
    {
        OpenDatabaseConnection(false);
    }

    [DebuggerStepThrough]
    void IStorage.Close()
    {
        CloseConnection(false, false);
    }

    [DebuggerStepThrough]
    VerificationResult IStorage.Verify()
    {
        return VerifyDatabase(false);
    }

    [DebuggerStepThrough]
    BackupResult IStorage.InternalBackup(bool force)
    {
        return base.InternalBackup(force);
    }

    [DebuggerStepThrough]
    RestoreBackupResult IStorage.RestoreInternalBackup()
    {
        return base.RestoreInternalBackup();
    }

    void IStorage.Cleanup()
    {
        Cleanup();
    }

    bool IStorage.Repair()
    {
        throw new NotImplementedException(ResourceStringDecoder.Decode("", 57878));
    }

    void IStorage.Upgrade()
    {
        throw new NotImplementedException(ResourceStringDecoder.Decode("", 60524));
    }

    [DebuggerStepThrough]
    void IStorageScheme.CreateTable(IStorableItem item)
    {
        DeleteItem(item);
    }

    [DebuggerStepThrough]
    void IStorageScheme.RemoveTable(string tableName)
    {
        DropTable(tableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.RenameTable(string oldTableName, string newTableName)
    {
        return RenameTable(oldTableName, newTableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.TableExists(string tableName)
    {
        return TableExists(tableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.EnsureTable(IStorableItem item)
    {
        return EnsureTable(item);
    }

    [DebuggerStepThrough]
    IEnumerable<string> IStorageScheme.GetTableNames()
    {
        return ReadStringList();
    }

    [DebuggerStepThrough]
    void IStorageScheme.AddColumn(string tableName, string columnName, Type dataType, bool notNull)
    {
        AddColumn(tableName, columnName, dataType, notNull);
    }

    [DebuggerStepThrough]
    void IStorageScheme.RemoveColumn(string tableName, string columnName)
    {
        DropColumn(tableName, columnName);
    }

    [DebuggerStepThrough]
    void IStorageScheme.RenameColumn(string tableName, string oldColumnName, string newColumnName)
    {
        // RenameColumn and ChangeColumnDataType share AlterColumn. A rename passes null as the
        // type, and a type change passes the same name as both the old and the new name.
        AlterColumn(tableName, oldColumnName, newColumnName, null);
    }

    [DebuggerStepThrough]
    void IStorageScheme.ChangeColumnDataType(string tableName, string columnName, Type dataType)
    {
        AlterColumn(tableName, columnName, columnName, dataType);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.IsColumnDataType(string tableName, string columnName, Type dataType)
    {
        return ColumnHasType(tableName, columnName, dataType);
    }

    [DebuggerStepThrough]
    IEnumerable<string> IStorageScheme.GetColumnNames(string tableName)
    {
        return GetColumnNames(tableName);
    }

    [DebuggerStepThrough]
    string IStorageScheme.GetPrimaryKeyColumnName(string tableName)
    {
        return GetFirstColumnName(tableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.HasMatchingTable(IStorableItem item)
    {
        return IsSchemaCurrent(item);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Insert(params IStorableItem[] items)
    {
        InsertItems(items);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Update(IEnumerable<IStorableItem> items, bool overwrite)
    {
        // ToArray enumerates the caller's sequence once before saving, so a lazy sequence is
        // evaluated here.
        SaveItems(overwrite, items.ToArray());
    }

    [DebuggerStepThrough]
    void IStorageQuery.Replace(IEnumerable<IStorableOverwriteItem> items)
    {
        // Replace is Update with overwrite forced to true. The IStorableOverwriteItem array is
        // used as IStorableItem[] through array covariance.
        bool overwrite = true;
        IStorableItem[] itemArray = items.ToArray();
        SaveItems(overwrite, itemArray);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Delete(params IStorableItem[] items)
    {
        SaveItems(items);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Delete<T>(string tableName, params T[] keys)
    {
        this.RunInTransaction<T>(tableName, keys);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Delete(string tableName, WhereExpression where, int limit, IEnumerable<SortColumn> sortColumns)
    {
        QueryWhere(tableName, where, limit, sortColumns);
    }

    int IStorageQuery.MultipleSelectFactor
    {
        // A fixed value that cannot be configured.
        get { return 35; }
    }

    [DebuggerStepThrough]
    T IStorageQuery.Select<T>(Func<IDataReader, T> readerFunc, string tableName, WhereExpression where, string[] columns, int limit, IEnumerable<SortColumn> sortColumns)
    {
        // The same arguments as SelectWithoutDotNetLock, but routed through ExecuteReaderLocked
        // rather than ExecuteReader.
        return this.ExecuteReaderLocked<T>(readerFunc, tableName, where, columns, limit, sortColumns);
    }

    [DebuggerStepThrough]
    bool IStorageQuery.Any(string tableName)
    {
        return TableHasRows(tableName);
    }

    [DebuggerStepThrough]
    long IStorageQuery.Count(string tableName, WhereExpression where)
    {
        return CountRows(tableName, where);
    }

    T IStorageQuery.MaxValue<T>(string tableName, string columnName, WhereExpression where)
    {
        // MaxValue and MinValue share QueryScalar, with true selecting the maximum and false the
        // minimum.
        return this.QueryScalar<T>(tableName, columnName, true, where);
    }

    T IStorageQuery.MinValue<T>(string tableName, string columnName, WhereExpression where)
    {
        return this.QueryScalar<T>(tableName, columnName, false, where);
    }

    T IStorageQuery.SelectQuery<T>(Func<IDataReader, T> readerFunc, string query)
    {
        // The query text is passed to base.Query unchanged, so the caller supplies complete SQL.
        return base.Query<T>(readerFunc, query, true);
    }

    StorageDataTable IDatabaseManagerLegacy.GetTableData(string tableName)
    {
        return LoadTableSchema(tableName);
    }

    void IDatabaseManagerLegacy.BulkInsertTableData(StorageDataTable storageDataTable)
    {
        SaveTableInTransaction(storageDataTable);
    }

    IDbDataAdapter IDatabaseManagerLegacy.CreateDataAdapter()
    {
        return OpenAdapter();
    }

    [DebuggerStepThrough]
    void IDatabaseManagerLegacy.ClearTable(string tableName)
    {
        ExecuteStatement(tableName);
    }

    [DebuggerStepThrough]
    void IDatabaseManagerLegacy.ClearTableAndResetPrimaryKey(string tableName)
    {
        RunScript(tableName);
    }

    [DebuggerStepThrough]
    T IDatabaseManagerLegacy.SelectWithoutDotNetLock<T>(Func<IDataReader, T> readerFunc, string tableName, WhereExpression where, string[] columns, int limit, IEnumerable<SortColumn> sortColumns)
    {
        // Calls ExecuteReader directly, the counterpart of IStorageQuery.Select, which uses the
        // locked variant.
        return this.ExecuteReader<T>(readerFunc, tableName, where, columns, limit, sortColumns);
    }

    int IEnqueuedStorageOperations.Count
    {
        // Reports the number of actions the base ActionConsumer currently holds.
        [DebuggerStepThrough]
        get { return base.ActionConsumer.Count; }
    }

    [DebuggerStepThrough]
    void IEnqueuedStorageOperations.EnqueueAsync(Action<IStorageQuery> action, Action callback)
    {
        // The closure captures the caller's action and passes this instance as IStorageQuery when
        // the consumer runs it. The callback and the false flag go to Enqueue unchanged.
        base.ActionConsumer.Enqueue(() => action(this), callback, false);
    }

    [DebuggerStepThrough]
    void IEnqueuedStorageOperations.EnqueueSync(Action<IStorageQuery> action)
    {
        // Uses the consumer's EnqueueSync path with the same closure shape as EnqueueAsync, but
        // with no callback.
        base.ActionConsumer.EnqueueSync(() => action(this));
    }

    string ILocallyHostedStorage.FileName
    {
        get { return base.FileName; }
    }

    string ILocallyHostedStorage.FileExtension
    {
        // The file extension is taken from ProviderName rather than from a separate value.
        get { return ProviderName; }
    }

    string ILocallyHostedStorage.BackupFileExtension
    {
        get { return ResourceStringDecoder.Decode("", 60315); }
    }

    string ILocallyHostedStorage.RootDirectory
    {
        get { return base.RootDirectory; }
    }
}
