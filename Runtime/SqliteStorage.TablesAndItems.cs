/*
 * Creates, renames, drops and checks SQLite tables against the persistent properties of storable
 * items, and writes batches of those items inside one transaction. Each public-facing step takes
 * DatabaseAccessLock before touching the connection, so the table-info cache (TableInfos) and the
 * connection are only changed by one thread at a time. EnsureTable and IsSchemaCurrent lean on
 * TableExists, which refreshes that cache on a miss, and then on ValidateSchema, which either adds
 * missing columns or only compares column types. InsertItems and SaveItems group items with
 * BatchByTableAndKey, so each group of same-table, same-type items shares one command and one
 * parameter set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using Peldevio.ApplicationFramework.Storage.Common;
using Storage.Providers.CommonDatabase;

internal partial class SqliteStorage : 
    CommonDatabaseBase, 
    ILocallyHostedStorage
{
    /// <summary>
    /// A primary-key column whose SQL type name equals Resources.Type_Guid matches only an Int64
    /// property; every other column matches when its SQL type name equals GetSqlTypeName(type),
    /// compared case-insensitively under the current culture.
    /// </summary>
    private bool ColumnTypeMatches(Type type, ColumnInfo colInfo)
    {
        if (colInfo.IsPrimaryKey &&
            colInfo.SqlColumnTypeName.Equals(Resources.Type_Guid))
        {
            return type == typeof(Int64);
        }
        return string.Equals(colInfo.SqlColumnTypeName, GetSqlTypeName(type), StringComparison.CurrentCultureIgnoreCase);
    }

    #region IStorage methods

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DeleteItem(IStorableItem storable)
    {
        // A null item or one without a table name returns without opening the connection, but
        // still after the lock is taken.
        lock (DatabaseAccessLock)
        {
            if (storable == null || String.IsNullOrEmpty(storable.TableName))
            {
                return;
            }

            OpenDatabaseConnection(false);

            using (var dbCommand = CreateCommandSafe())
            {
                // The command text comes from BuildCreateTableSql, and TryExecuteNonQuery runs it;
                // afterwards the property rows are written and the table's cached info is reloaded
                // so later lookups see the current columns.
                dbCommand.CommandText = BuildCreateTableSql(storable);
                TryExecuteNonQuery(dbCommand);
            }
            BuildPropertyRows(storable);
            LoadTableInfo(storable.TableName);
        }
    }

    private void BuildPropertyRows(IStorableItem obj)
    {
        // The closure carries the item into CreateIndexColumn, so each persistent property that
        // has an index yields one IndexDefinition for this item.
        var closure = new IndexFactoryClosure();
        closure.Item = obj;
        IEnumerable<IndexDefinition> indexes =
         GetPersistentPropertyInfos(closure.Item.GetType())
             .Where(DelegateCache.Instance.HasIndex)
             .Select(closure.CreateIndexColumn);

        WritePropertyRows(indexes);
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void WritePropertyRows(
        IEnumerable<IndexDefinition> indexes
       )
    {
        lock (DatabaseAccessLock)
        {
            OpenDatabaseConnection(false);

            // The sequence is enumerated here, inside the lock, so the index definitions are built
            // while the lock is held.
            foreach (var index in indexes)
            {
                // Table and column names are formatted straight into the SQL text rather than
                // bound as parameters, so both are validated first.
                ValidateSqlText(index.TableName);
                ValidateIdentifier(index.ColumnName);

                using (var dbCommand = CreateCommandSafe())
                {
                    dbCommand.CommandText = string.Format(CultureInfo.InvariantCulture,
                                                          "DELETE FROM {0} WHERE {1} = '{2}'",
                                                          index.Statement,
                                                          index.TableName,
                                                          index.ColumnName,
                                                          index.Direction);

                    TryExecuteNonQuery(dbCommand);
                }
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private bool RenameTable(string tablename, string newtablename)
    {
        ValidateSafeText(tablename, "");
        ValidateSafeText(newtablename, "");
        bool ret = false;
        lock (DatabaseAccessLock)
        {
            // Renaming happens only when the source table exists and the target does not;
            // otherwise nothing is run and the method returns false.
            if (TableExists(tablename) && !TableExists(newtablename))
            {
                try
                {
                    // The connection is closed and a fresh one opened for the ALTER, then closed
                    // and reopened through OpenDatabaseConnection so the rest of the class gets
                    // its usual connection back.
                    CloseConnection(false, false);
                    GetConnection(false).Open();
                    using (var dbCommand = CreateCommandSafe())
                    {
                        dbCommand.CommandText = String.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} RENAME TO {1}", tablename, newtablename);
                        dbCommand.ExecuteNonQuery();
                    }
                    GetConnection(false).Close();
                    OpenDatabaseConnection(false);
                    // The cache entry moves with the table: the old name is dropped and the new
                    // name loaded from the database.
                    RemoveTableInfo(tablename);
                    LoadTableInfo(newtablename);
                    ret = true;
                    OutOfDiskSpace = false;
                }
                catch (SQLiteException ex)
                {
                    // On a SQLiteException the error goes to HandleSqliteError, the cache is left
                    // unchanged and false is returned.
                    HandleSqliteError(ex, null);
                }
            }
        }
        return ret;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DropTable(String tableName)
    {
        ValidateSqlText(tableName);
        // Monitor.Enter with Exit in the finally block works like lock, so the early return for an
        // empty name still releases the lock.
        Monitor.Enter(DatabaseAccessLock);

        try
        {
            if (String.IsNullOrEmpty(tableName)) return;
            if (TableExists(tableName))
            {
                try
                {
                    CloseConnection(false, false);
                    GetConnection(false).Open();
                    using (var dbCommand = CreateCommandSafe())
                    {
                        dbCommand.CommandText = String.Format(CultureInfo.InvariantCulture, "drop table {0}", tableName);
                        dbCommand.ExecuteNonQuery();
                    }
                    GetConnection(false).Close();
                    OutOfDiskSpace = false;
                }
                catch (SQLiteException ex)
                {
                    HandleSqliteError(ex, null);
                }

                // The cache entry is removed after the try/catch, so it is also removed when the
                // drop raised a SQLiteException that HandleSqliteError handled.
                RemoveTableInfo(tableName);
            }
        }
        finally
        {
            Monitor.Exit(DatabaseAccessLock);
        }
    }

    private bool TableExists(String tableName)
    {
        if (String.IsNullOrEmpty(tableName)) return false;
        lock (DatabaseAccessLock)
        {
            // A missing or null cache entry triggers RefreshTableCache; the result is whether the
            // key is present afterwards, so a key that is still mapped to null counts as existing.
            if (!TableInfos.ContainsKey(tableName) || TableInfos[tableName] == null)
            {
                RefreshTableCache(tableName);
            }
            return TableInfos.ContainsKey(tableName);
        }
    }

    #endregion

    #region IStorageScheme methods

    /// <summary>
    /// Creates the table according to a storable's schema declaration, or adds missing columns to an existing one.
    /// </summary>
    /// <param name="storable">A storable describing a schema. Must not be null.</param>
    /// <returns>
    /// true if the table exists afterwards, false otherwise
    /// </returns>
    private bool EnsureTable(IStorableItem storable)
    {
        // For an existing table, ValidateSchema runs in add mode to append missing columns, and
        // true is returned whatever it reports.
        if (TableExists(storable.TableName))
        {
            ValidateSchema(storable, null, true);
            return true;
        }
        // DeleteItem is what runs the create-table SQL here; the second TableExists call reports
        // whether that produced the table.
        DeleteItem(storable);

        return TableExists(storable.TableName);
    }

    /// <summary>
    /// Checks whether an existing database table matches a storable's schema declaration.
    /// </summary>
    /// <param name="storable">A storable describing the schema. Must not be null.</param>
    /// <returns>true if the table matches, false otherwise</returns>
    private bool IsSchemaCurrent(IStorableItem storable)
    {
        // Existing table
        if (TableExists(storable.TableName))
        {
            // Retrieve table information
            List<String> colInfoListOld = GetColumnNames(storable.TableName);
            // A count mismatch is enough to report the schema as stale, e.g. five columns against
            // four persistent properties gives false without checking any types.
            int persistentPropertyCount = PersistentPropertyInfoHelper.GetPersistentPropertyCount(storable);
            if (colInfoListOld.Count != persistentPropertyCount)
            {
                return false;
            }
            return ValidateSchema(storable, null, false);
        }

        return false;
    }

    /// <summary>
    /// Adds the columns for a specified storable according to it's persistend properties,
    /// or checks the types of the existing columns.
    /// </summary>
    /// <param name="storable">A storable describing the schema. Must not be null.</param>
    /// <param name="targetTable">
    /// Defines the target table if the created schema is to be applied
    /// onto another table already existing. This is neccessary in a foreign key relationship,
    /// where each related entity is stored in a separate table.
    /// </param>
    /// <param name="bNewTable">true to add missing columns, false to only check the column types.</param>
    /// <returns>false if a column type does not match, true otherwise</returns>
    private bool ValidateSchema(IStorableItem storable, string targetTable, bool bNewTable)
    {
        string column;
        Type type;
        // A non-empty targetTable means this call describes a child item whose values are stored
        // as columns of the parent's table.
        var isForeignTable = !String.IsNullOrEmpty(targetTable);

        var persistentPropertyInfos = GetPersistentPropertyInfos(storable.GetType());

        foreach (var pi in persistentPropertyInfos)
        {
            // Collection properties are not columns themselves: each element is checked
            // recursively against this item's table, and a null collection is skipped.
            if (pi.IsCollection)
            {
                var collection = (IEnumerable)pi.PropertyInfo.GetValue(storable, null);
                if (collection == null)
                {
                    continue;
                }
                // Each element must be an IStorableItem, since foreach casts it.
                foreach (IStorableItem child in collection)
                {
                    // In add mode a child's result is ignored so every child still gets its
                    // columns; only in check mode does a failing child stop the check with false.
                    if (!ValidateSchema(child, storable.TableName, bNewTable) && !bNewTable)
                    {
                        return false;
                    }
                }
                continue;
            }

            var tablename = storable.TableName;
            column = pi.PropertyInfo.Name;
            type = pi.PropertyInfo.PropertyType;

            //if the storable is not the base node use its table name as the columnname
            if (isForeignTable)
            {
                tablename = targetTable;
                // For a child item, the column is named after the child's table name and lives in
                // the parent's table, and its type is taken from the runtime value rather than the
                // declared property type.
                column = storable.TableName;

                var value = pi.PropertyInfo.GetValue(storable, null);
                if(value != null)
                {
                    type = value.GetType();
                }
                else
                {
                    // A null value gives a DBNull-typed column in add mode; in check mode it ends
                    // the whole check with true, so properties after it are not compared.
                    if (bNewTable)
                    {
                        type = DBNull.Value.GetType();
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            if (bNewTable)
            {
                if (!HasColumn(tablename, column))
                {
                    AddColumn(tablename, column, type, false);
                }
            }
            else
            {
                if (!ColumnHasType(tablename, column, type))
                {
                    return false;
                }
            }
        }
        return true;
    }

    #endregion

    #region IStorage implementation

    [SuppressMessage("Microsoft.Performance", "CA1801:Review unused parameters")]
    private static string GetPlaceholderText(int index)
    {
        return "";
    }

    /// <summary>
    /// Groups storables by their table name and type.
    /// </summary>
    private static IEnumerable<IStorableItem[]> BatchByTableAndKey(IEnumerable<IStorableItem> storables)
    {
        // Items are grouped by table name together with the full type name, and groups keep the
        // order in which their first item appears; e.g. A(T, X), B(T, Y), C(T, X) gives [A, C] and
        // then [B].
        return storables.GroupBy(s => new { s.TableName, s.GetType().FullName })
                        .Select(g => g.ToArray());
    }

    /// <summary>
    /// Inserts one or more Items of type IStorable. 
    /// </summary>
    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void InsertItems(params IStorableItem[] storables)
    {
        // An empty array returns before the lock or connection are touched.
        if (!storables.Any()) { return; }
        lock (DatabaseAccessLock)
        {
            CheckDatabaseSizeIfTimeout();
            OpenDatabaseConnection(false);

            // One transaction covers every batch, so a SQLiteException in any batch leads to
            // RollbackTransaction for all of them.
            var transaction = ((SQLiteConnection)GetConnection(false)).BeginTransaction();

            try
            {
                foreach (var storable in BatchByTableAndKey(storables))
                {
                    using (var command = (SQLiteCommand)CreateCommandSafe())
                    {
                        command.Transaction = transaction;

                        // The command text is taken from the first item of the batch and reused
                        // for the rest, which is valid because every item in a batch has the same
                        // table and type.
                        command.CommandText = GetColumnList(storable[0]);
                        bool createParameters = true;
                        for (int i = 0; i < storable.Length; i++)
                        {
                            IStorableItem storableItem = storable[i];
                            int count = 0;

                            // Parameters are created only for the first item of a batch; later
                            // items write their values into the same parameter set before each
                            // ExecuteNonQuery.
                            AddParameters(command,
                                storableItem,
                                createParameters,
                                ref count, false, true, null, false);

                            command.ExecuteNonQuery();
                            createParameters = false;
                        }
                    }
                }

                transaction.Commit();
                OutOfDiskSpace = false;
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
    private void SaveItems(bool isUpdate, params IStorableItem[] storables)
    {
        if (!storables.Any()) { return; }
        lock (DatabaseAccessLock)
        {
            CheckDatabaseSizeIfTimeout();
            OpenDatabaseConnection(false);

            SQLiteTransaction transaction = ((SQLiteConnection)GetConnection(false)).BeginTransaction();
            
            try
            {
                foreach (IStorableItem[] storable in BatchByTableAndKey(storables))
                {
                    using (var command = (SQLiteCommand)CreateCommandSafe())
                    {
                        command.Transaction = transaction;

                        bool insert = false;
                        bool createParameters = true;
                        for (int i = 0; i < storable.Length; i++)
                        {
                            IStorableItem item = storable[i];
                            object keyInWhere = null;
                            bool primaryKeyInWhere = false;
                            IStorableItem storableItem = item;
                            // An overwrite item is unwrapped: its key and primary-key flag steer
                            // the WHERE clause, and its wrapped StorableItem supplies the values.
                            IStorableOverwriteItem overwriteItem = item as IStorableOverwriteItem;
                            if (overwriteItem != null)
                            {
                                keyInWhere = overwriteItem.OverwriteKey;
                                primaryKeyInWhere = overwriteItem.OverwritePrimaryKey;
                                storableItem = (IStorableItem)overwriteItem.StorableItem;
                            }

                            int count = 0;
                            AddParameters(command, storableItem, createParameters,
                                          ref count, false, false, keyInWhere, primaryKeyInWhere);

                            // The text is rebuilt for the first item and whenever the primary-key
                            // flag differs from the previous item's; e.g. flags false, false, true
                            // rebuild before items 0 and 2.
                            if (createParameters || primaryKeyInWhere != insert)
                            {
                                // BuildCommandText gets the parameter count after AddParameters
                                // has run, so the text is sized to the parameters of the current
                                // item.
                                command.CommandText = BuildCommandText(storableItem, isUpdate,
                                                                       primaryKeyInWhere, command.Parameters.Count);
                            }

                            command.ExecuteNonQuery();

                            if (createParameters) createParameters = false;
                            // The insert variable holds the previous item's primary-key flag for
                            // the comparison on the next item.
                            insert = primaryKeyInWhere;
                        }
                    }
                }

                transaction.Commit();
                OutOfDiskSpace = false;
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

    #endregion
}
