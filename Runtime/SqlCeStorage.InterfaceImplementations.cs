/*
 * Adapts one SQL Server Compact storage object to several storage interfaces by forwarding each
 * explicit interface member to a base or partial-class method. Because Scheme and Query both
 * return this, schema changes, queries, legacy table access and queued operations all share the
 * same connection, locks and state of one instance. Enqueued work is handed to ActionConsumer,
 * which receives closures that call back into this same object as an IStorageQuery. The private
 * section builds a CREATE TABLE statement from a StorageDataTable and runs it inside a transaction
 * under DatabaseAccessLock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using log4net;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IDatabaseManagerLegacy, IStorageScheme, IStorageQuery
{
    #region IStorage

    string IStorage.Name
    {
        [DebuggerStepThrough]
        get { return Name; }
    }

    long IStorage.Size
    {
        [DebuggerStepThrough]
        get { return StorageSize; }
    }

    bool IStorage.SupportsDisk
    {
        get { return true; }
    }

    ulong IStorage.DiskSize
    {
        get { return DiskSize; }
        set { DiskSize = value; }
    }

    Func<string, ulong> IStorage.FreeDiskSpaceFunc
    {
        get { return FreeDiskSpaceFunc; }
        set { FreeDiskSpaceFunc = value; }
    }

    bool IStorage.SupportsSettingPageSize
    {
        get { return false; }
    }

    /// <summary>
    /// The page size is reported as a constant 4096, and the setter always throws; callers are
    /// expected to check SupportsSettingPageSize, which is false, before assigning.
    /// </summary>
    int IStorage.PageSize
    {
        get { return 4096; }
        set { throw new NotImplementedException("SQL Server Compact DBMS does not support setting value of properties."); }
    }

    int IStorage.FlushInterval
    {
        get { return 10; }
    }

    /// <summary>
    /// Subscriptions go straight to the createdHandler field, so raising the event depends on
    /// whatever code in this class invokes that delegate.
    /// </summary>
    event EventHandler IStorage.Created
    {
        add { createdHandler += value; }
        remove { createdHandler -= value; }
    }

    [DebuggerStepThrough]
    void IStorage.Delete()
    {
        DeleteDatabase();
    }

    [DebuggerStepThrough]
    bool IStorage.Exists()
    {
        return DatabaseExists();
    }

    [DebuggerStepThrough]
    bool IStorage.InternalBackupExists()
    {
        return InternalDatabaseBackupExists();
    }

    [DebuggerStepThrough]
    void IStorage.Open()
    {
        OpenDatabaseConnection();
    }

    [DebuggerStepThrough]
    void IStorage.Close()
    {
        CloseConnection();
    }

    [DebuggerStepThrough]
    void IStorage.Backup(string destinationFilePathName)
    {
        CopyDatabase(destinationFilePathName);
    }

    bool IStorage.BackupAtStartup
    {
        [DebuggerStepThrough]
        get { return BackupAtStartup; }
    }

    BackupResult IStorage.LatestBackupResult
    {
        [DebuggerStepThrough]
        get { return LatestBackupResult; }
    }

    [DebuggerStepThrough]
    BackupResult IStorage.InternalBackup(bool verifyBeforeBackup)
    {
        return InternalBackup(verifyBeforeBackup);
    }

    [DebuggerStepThrough]
    RestoreBackupResult IStorage.RestoreInternalBackup()
    {
        return RestoreInternalBackup();
    }

    [DebuggerStepThrough]
    RestoreBackupResult IStorage.RestoreBackup(string sourceLocationAndName)
    {
        return RestoreBackup(sourceLocationAndName);
    }

    /// <summary>
    /// The connection held by this instance is closed before verifying, so verification does not
    /// run against a database this object still has open; callers must reopen it with Open
    /// afterwards.
    /// </summary>
    VerificationResult IStorage.Verify()
    {
        CloseConnection();
        return VerifyDatabase();
    }

    bool IStorage.SupportsRepair
    {
        get { return true; }
    }
    
    /// <summary>
    /// Cleanup maps to shrinking the database file, which is why SupportsCleanup reports true.
    /// </summary>
    [SuppressMessage(@"Microsoft.Naming", @"CA2204:Literals should be spelled correctly", MessageId = @"SupportsCleanup")] 
    void IStorage.Cleanup()
    {
        ShrinkDatabase();
    }

    bool IStorage.SupportsCleanup
    {
        get { return true; }
    }

    bool IStorage.RepairNeedsRootSpace
    {
        get { return true; }
    }

    [DebuggerStepThrough]
    bool IStorage.Repair()
    {
        return RepairDatabase();
    }

    bool IStorage.SupportsUpgrade
    {
        get { return true; }
    }

    [DebuggerStepThrough]
    void IStorage.Upgrade()
    {
        UpgradeDatabase();
    }

    /// <summary>
    /// Error and ErrorRestored forward to delegate fields, so handlers added here receive whatever
    /// this class raises through those fields.
    /// </summary>
    event EventHandler<StorageErrorEventArgs> IStorage.Error
    {
        add { ErrorEventHandler += value; }
        remove { ErrorEventHandler -= value; }
    }

    event EventHandler<StorageErrorRestoredEventArgs> IStorage.ErrorRestored
    {
        add { ErrorRestoredEventHandler += value; }
        remove { ErrorRestoredEventHandler -= value; }
    }

    /// <summary>
    /// Returning this means the scheme, the query API and the storage itself are one object and
    /// share one connection and lock.
    /// </summary>
    IStorageScheme IStorage.Scheme
    {
        get { return this; }
    }

    IStorageQuery IStorage.Query
    {
        get { return this; }
    }

    #endregion

    #region IStorageScheme

    [DebuggerStepThrough]
    void IStorageScheme.CreateTable(IStorableItem storableItem)
    {
        DeleteItem(storableItem);
    }

    [DebuggerStepThrough]
    void IStorageScheme.RemoveTable(string tableName)
    {
        DropTable(tableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.RenameTable(string oldTableName, string newTableName)
    {
        return TryRenameTable(oldTableName, newTableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.TableExists(string tableName)
    {
        return EnsureTableLoaded(tableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.EnsureTable(IStorableItem storableItem)
    {
        return CreateOrUpdateTable(storableItem);
    }

    [DebuggerStepThrough]
    IEnumerable<string> IStorageScheme.GetTableNames()
    {
        return GetTableNames();
    }

    [DebuggerStepThrough]
    void IStorageScheme.AddColumn(string tableName, string columnName, Type dataType, bool useDefaultValue)
    {
        AddColumn(tableName, columnName, dataType, useDefaultValue);
    }

    [DebuggerStepThrough]
    void IStorageScheme.RemoveColumn(string tableName, string columnName)
    {
        DropColumn(tableName, columnName);
    }

    /// <summary>
    /// The fourth argument of the base RenameColumn is passed as null here.
    /// </summary>
    [DebuggerStepThrough]
    void IStorageScheme.RenameColumn(string tableName, string oldColumnName, string newColumnName)
    {
        RenameColumn(tableName, oldColumnName, newColumnName, null);
    }

    [DebuggerStepThrough]
    void IStorageScheme.ChangeColumnDataType(string tableName, string columnName, Type dataType)
    {
        EnsureTableSchema(tableName, columnName, dataType);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.IsColumnDataType(string tableName, string columnName, Type dataType)
    {
        return ColumnMatches(tableName, columnName, dataType);
    }

    [DebuggerStepThrough]
    IEnumerable<string> IStorageScheme.GetColumnNames(string tableName)
    {
        return GetColumnNames(tableName);
    }

    [DebuggerStepThrough]
    string IStorageScheme.GetPrimaryKeyColumnName(string tableName)
    {
        return GetTableDefinition(tableName);
    }

    [DebuggerStepThrough]
    bool IStorageScheme.HasMatchingTable(IStorableItem storableItem)
    {
        return TryUpdateItem(storableItem);
    }

    #endregion

    #region IStorageQuery

    [DebuggerStepThrough]
    void IStorageQuery.Insert(params IStorableItem[] storableItems)
    {
        SaveItems(storableItems);
    }

    /// <summary>
    /// The overwrite flag is passed through unchanged, whereas Replace always forces it to true.
    /// </summary>
    [DebuggerStepThrough]
    void IStorageQuery.Update(IEnumerable<IStorableItem> storableItems, bool overwrite)
    {
        SaveItemCollection(storableItems, overwrite);
    }

    /// <summary>
    /// ToArray materializes the sequence once before saving, so a lazy source is enumerated only a
    /// single time; an empty sequence yields an empty array.
    /// </summary>
    [DebuggerStepThrough]
    void IStorageQuery.Replace(IEnumerable<IStorableOverwriteItem> storableItems)
    {
        SaveItemCollection(storableItems.ToArray(), true);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Delete(params IStorableItem[] storableItems)
    {
        DeleteItems(storableItems);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Delete<T>(string tableName, params T[] primaryKeys)
    {
        DeleteRows(tableName, primaryKeys);
    }

    [DebuggerStepThrough]
    void IStorageQuery.Delete(string tableName, WhereExpression whereExpression, int top, IEnumerable<SortColumn> sortColumns)
    {
        DeleteDatabaseRows(tableName, whereExpression, top, sortColumns);
    }

    /// <summary>
    /// This is the regular select path through QueryLocked; the legacy SelectWithoutDotNetLock
    /// calls ExecuteSelectCommandInternal directly instead.
    /// </summary>
    [DebuggerStepThrough]
    T IStorageQuery.Select<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression, string[] columns, int top, IEnumerable<SortColumn> sortColumns)
    {
        return QueryLocked(callback, tableName, whereExpression, columns, top, sortColumns);
    }

    /// <summary>
    /// A constant 0 is reported for this factor.
    /// </summary>
    int IStorageQuery.MultipleSelectFactor
    {
        get { return 0; }
    }

    [DebuggerStepThrough]
    bool IStorageQuery.Any(string tableName)
    {
        return Any(tableName);
    }

    [DebuggerStepThrough]
    long IStorageQuery.Count(string tableName, WhereExpression whereExpression)
    {
        return Count(tableName, whereExpression);
    }

    /// <summary>
    /// The boolean picks the aggregate: true selects the maximum, and MinValue below passes false
    /// for the minimum.
    /// </summary>
    T IStorageQuery.MaxValue<T>(string tableName, string columnName, WhereExpression whereExpression)
    {
        return SelectMinOrMaxValue<T>(tableName, columnName, true, whereExpression);
    }

    T IStorageQuery.MinValue<T>(string tableName, string columnName, WhereExpression whereExpression)
    {
        return SelectMinOrMaxValue<T>(tableName, columnName, false, whereExpression);
    }

    /// <summary>
    /// Only SqlCeException is logged and wrapped in a StorageException carrying the inner
    /// exception; any other exception type propagates unchanged.
    /// </summary>
    T IStorageQuery.SelectQuery<T>(Func<IDataReader, T> factory, string query)
    {
        try
        {
            return Query(factory, query);
        }
        catch (SqlCeException exception)
        {
            Log.Error(exception);
            throw new StorageException("Checking database", exception);
        }
    }

    #endregion

    #region IDatabaseManagerLegacy

    StorageDataTable IDatabaseManagerLegacy.GetTableData(string tableName)
    {
        return GetTableSchema(tableName);
    }

    void IDatabaseManagerLegacy.BulkInsertTableData(StorageDataTable storageDataTable)
    {
        WriteTable(storageDataTable);
    }

    IDbDataAdapter IDatabaseManagerLegacy.CreateDataAdapter()
    {
        return CreateDataAdapter();
    }

    void IDatabaseManagerLegacy.ClearTable(string tableName)
    {
        ClearTable(tableName);
    }

    [DebuggerStepThrough]
    void IDatabaseManagerLegacy.ClearTableAndResetPrimaryKey(string tableName)
    {
        ClearTableAndResetPrimaryKey(tableName);
    }

    /// <summary>
    /// Differs from IStorageQuery.Select only in which method it calls, going to
    /// ExecuteSelectCommandInternal rather than through QueryLocked.
    /// </summary>
    [DebuggerStepThrough]
    T IDatabaseManagerLegacy.SelectWithoutDotNetLock<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression, string[] columns, int top, IEnumerable<SortColumn> sortColumns)
    {
        return ExecuteSelectCommandInternal(callback, tableName, whereExpression, columns, top, sortColumns);
    }
    

    #endregion

    #region IEnqueuedStorageOperations

    /// <summary>
    /// The callback is wrapped in a closure that passes this instance as the IStorageQuery, so
    /// queued work runs against the same storage; actionWhenDone is forwarded to the consumer
    /// alongside it.
    /// </summary>
    [DebuggerStepThrough]
    void IEnqueuedStorageOperations.EnqueueAsync(Action<IStorageQuery> actionToDo, Action actionWhenDone)
    {
        ActionConsumer.Enqueue(() => actionToDo(this), actionWhenDone, false);
    }

    /// <summary>
    /// Same closure as EnqueueAsync but handed to EnqueueSync, so the action goes through the same
    /// queue as asynchronous work.
    /// </summary>
    [DebuggerStepThrough]
    void IEnqueuedStorageOperations.EnqueueSync(Action<IStorageQuery> actionToDo)
    {
        ActionConsumer.EnqueueSync(() => actionToDo(this));
    }

    int IEnqueuedStorageOperations.Count
    {
        [DebuggerStepThrough]
        get { return ActionConsumer.Count; }
    }

    #endregion

    #region ILocallyHostedStorage

    string ILocallyHostedStorage.FileName
    {
        get { return FileName; }
    }

    string ILocallyHostedStorage.RootDirectory
    {
        get { return RootDirectory; }
    }

    /// <summary>
    /// .sdf is the file extension used by SQL Server Compact database files.
    /// </summary>
    string ILocallyHostedStorage.FileExtension
    {
        get { return @".sdf"; }
    }

    #endregion

    #region Private
    
    /// <summary>
    /// Holding DatabaseAccessLock for the whole sequence keeps other access through this lock from
    /// interleaving between opening the connection, running the script and committing.
    /// </summary>
    [SuppressMessage(@"Microsoft.Security", @"CA2100:Review SQL queries for security vulnerabilities")] 
    private void ExecuteCreateTableScript(StorageDataTable storageDataTable)
    {
        lock (DatabaseAccessLock)
        {
            OpenDatabaseConnection();
            // The CREATE TABLE command runs inside its own transaction so that a SqlCeException
            // leads to a rollback instead of leaving a partial commit.
            using (DbTransaction transaction = Connection.BeginTransaction())
            {
                try
                {
                    using (DbCommand createCommand = Connection.CreateCommand())
                    {
                        createCommand.CommandText = BuildCreateTableScript(storageDataTable);
                        createCommand.Transaction = transaction;
                        TryExecuteNonQuery(createCommand);
                    }
                    // Commit is reached only if TryExecuteNonQuery returned without throwing a
                    // SqlCeException.
                    transaction.Commit();
                }
                catch (SqlCeException exception)
                {
                    RollbackTransaction(transaction, exception);
                }
            }
        }
    }

    /// <summary>
    /// Builds the statement by concatenating the table and column names directly; column types come
    /// from ColumnTypes when a matching entry exists, otherwise from the DataColumn itself.
    /// </summary>
    private static string BuildCreateTableScript(StorageDataTable storageDataTable)
    {
        string tableName = storageDataTable.DataTable.TableName;
        string script = "CREATE TABLE " + tableName + " (";
        IEnumerable<IStorageColumnType> columnTypes = storageDataTable.ColumnTypes;
        // ToDictionary keys entries by Name, so two column types with the same name make it throw
        // an ArgumentException; a null ColumnTypes leaves the dictionary null and every column
        // falls back to its DataColumn type.
        Dictionary<string, IStorageColumnType> dictionary = (columnTypes == null) ? null : storageDataTable.ColumnTypes.ToDictionary(x => x.Name);
        foreach (DataColumn dataColumn in storageDataTable.DataTable.Columns)
        {
            bool isPrimaryKey = IsPrimaryKeyColumn(dataColumn, storageDataTable.DataTable.PrimaryKey);
            bool isAutoIncrement = dataColumn.AutoIncrement;
            Type type;
            if (dictionary == null || !dictionary.ContainsKey(dataColumn.ColumnName))
            {
                type = dataColumn.DataType;
            }
            else
            {
                // An override entry replaces the column's type, and when it marks the column as
                // primary key it also replaces the AutoIncrement flag taken from the DataColumn.
                IStorageColumnType storageColumnType = dictionary[dataColumn.ColumnName];
                type = storageColumnType.DataType;
                if (storageColumnType.IsPrimaryKey)
                {
                    isPrimaryKey = true;
                    isAutoIncrement = storageColumnType.IsAutoIncrement;
                }
            }
            // Example with one column Id marked as an auto-increment primary key whose SQL type
            // name is T: the script becomes "CREATE TABLE Items (Id T NOT NULL, ", which the trim
            // and closing parenthesis turn into "CREATE TABLE Items (Id T NOT NULL)".
            string sqlTypeName = GetSqlTypeName(type);
            script = script + "" + dataColumn.ColumnName + " " + sqlTypeName;
            if (isPrimaryKey)
            {
                if (isAutoIncrement)
                {
                    // An auto-increment primary key whose SQL type name is IMAGE gets NULL; any
                    // other type gets NOT NULL.
                    if (sqlTypeName.Equals("IMAGE"))
                    {
                        script += " NULL";
                    }
                    else
                    {
                        script += " NOT NULL";
                    }
                }
                script += ",";
            }
            script += " ";
        }
        // Trailing commas and spaces are stripped so that the last column is not followed by a
        // separator before the closing parenthesis.
        script = script.TrimEnd(new char[]
        {
            ',',
            ' '
        });
        script += ")";
        return script;
    }

    /// <summary>
    /// Compares by reference against the table's PrimaryKey array; a table without a primary key
    /// has an empty array, so the result is false.
    /// </summary>
    private static bool IsPrimaryKeyColumn(DataColumn dataColumn, DataColumn[] primaryKeys)
    {
        return primaryKeys.Any(_ => _ == dataColumn);
    }
    #endregion
}
