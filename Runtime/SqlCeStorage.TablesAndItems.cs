using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Core.Utilities.Assertion;
using System.Reflection;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

internal sealed partial class SqlCeStorage :
    CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IDatabaseManagerLegacy, IStorageScheme, IStorageQuery
{
    #region Methods

    private void CreateIndexesForItem(IStorableItem sampleItem)
    {
        lock (DatabaseAccessLock)
        {
            var persistentPropertyInfos = GetPersistentPropertyInfos(sampleItem.GetType()).Where(ColumnNameSelectors.Instance.IsIndexed);

            this.OpenDatabaseConnection();
            foreach (PersistentPropertyInfo persistentPropertyInfo in persistentPropertyInfos)
            {
                CreateIndex(sampleItem.TableName, persistentPropertyInfo.PropertyInfo.Name, persistentPropertyInfo.Index);
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void CreateIndex(string tableName, string columnName, IndexDirection indexDirection, SqlCeTransaction sqlCeTransaction = null)
    {
        using (DbCommand cmd = CreateDbCommand())
        {
            if (sqlCeTransaction != null)
            {
                cmd.Transaction = sqlCeTransaction;
            }

            cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "CREATE INDEX {0}Index ON {1} ({0} {2})", columnName, tableName, indexDirection);
            TryExecuteNonQuery(cmd);
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private bool TryRenameTable(string oldTableName, string newTableName)
    {
        Assert.IsNotNullOrEmpty(oldTableName, "oldTableName");
        Assert.IsNotNullOrEmpty(newTableName, "newTableName");
        lock (DatabaseAccessLock)
        {
            var successfulRename = false;

            if (!this.EnsureTableLoaded(oldTableName) || this.EnsureTableLoaded(newTableName))
            {
                return false;
            }

            try
            {
                this.CloseConnection();
                this.Connection.ConnectionString = this.DatabaseConnectionString; // Open the connection
                this.Connection.Open();

                using (DbCommand cmd = this.CreateDbCommand())
                {
                    cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "shrinkdatabase small 0; detach '{0}'; attach '{1}';", oldTableName, newTableName);
                    cmd.ExecuteNonQuery();
                }

                this.Connection.Close();

                this.OpenDatabaseConnection();
                this.RemoveTableInfo(oldTableName);
                this.LoadTableSchema(newTableName);

                successfulRename = true;
                this.OutOfDiskSpace = false;
            }
            catch (SqlCeException e)
            {
                // Log the exception
                Log.Error(e);
            }

            return successfulRename;
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DropTable(string tableName)
    {
        ValidateIdentifier(tableName);

        lock (this.DatabaseAccessLock)
        {
            if (string.IsNullOrEmpty(tableName) || !this.EnsureTableLoaded(tableName))
            {
                return;
            }

            try
            {
                this.CloseConnection(); // Close the connection

                this.Connection.ConnectionString = this.DatabaseConnectionString; // Open the connection
                this.Connection.Open();

                using (DbCommand cmd = this.CreateDbCommand())
                {
                    cmd.CommandText = string.Format(CultureInfo.InvariantCulture, "DETACH '{0}'", tableName);
                    cmd.ExecuteNonQuery();
                }

                this.Connection.Close();
            }
            catch (SqlCeException e)
            {
                // Log the exception
                Log.Error(e);
            }

            this.RemoveTableInfo(tableName);
        }
    }

    private bool EnsureTableLoaded(string tableName)
    {
        if (string.IsNullOrEmpty(tableName))
        {
            return false;
        }

        lock (this.DatabaseAccessLock)
        {
            // Search for a table with the given name in the cached tables
            if (!this.tableCache.ContainsKey(tableName) || this.tableCache[tableName] == null) // (If not found, it doesn't mean that it doesn't exist, because of concurrent requests)
            {
                this.EnsureTableCached(tableName);
            }

            return this.tableCache.ContainsKey(tableName);
        }
    }

    private bool CreateOrUpdateTable(IStorableItem storableItem)
    {
        if (this.EnsureTableLoaded(storableItem.TableName))
        {
            this.SaveItemAndCollections(storableItem, null, true);

            return true;
        }
        else
        {
            this.DeleteItem(storableItem);
            return this.EnsureTableLoaded(storableItem.TableName);
        }
    }

    private bool TryUpdateItem(IStorableItem storableItem)
    {
        if (this.EnsureTableLoaded(storableItem.TableName))
        {
            List<string> columns = this.GetColumnNames(storableItem.TableName);
            int persistentPropertyCount = PersistentPropertyInfoHelper.GetPersistentPropertyCount(storableItem);
            if (columns.Count == persistentPropertyCount)
            {
                return this.SaveItemAndCollections(storableItem, null, false);
            }
        }

        return false;
    }

    private bool SaveItemAndCollections(IStorableItem storableItem, string childrenTableName, bool createsTable)
    {
        var hasChildren = !string.IsNullOrEmpty(childrenTableName);

        foreach (PersistentPropertyInfo persistentPropertyInfo in this.GetPersistentPropertyInfos(storableItem.GetType()))
        {
            if (persistentPropertyInfo.IsCollection)
            {
                var childItems = (IEnumerable)persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null);
                foreach (IStorableItem childItem in childItems)
                {
                    // Check all properties in child classes too!
                    if (!this.SaveItemAndCollections(childItem, storableItem.TableName, createsTable) && !createsTable)
                    {
                        return false;
                    }
                }
            }
            else
            {
                var tableName = storableItem.TableName;
                var columnName = persistentPropertyInfo.PropertyInfo.Name;
                Type type = persistentPropertyInfo.PropertyInfo.PropertyType;

                if (hasChildren)
                {
                    tableName = childrenTableName;
                    columnName = storableItem.TableName;

                    var value = persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null);
                    if (value != null)
                    {
                        type = value.GetType();
                    }
                    else if (createsTable)
                    {
                        type = typeof(DBNull);
                    }
                    else
                    {
                        return true;
                    }
                }

                // Add the column now, if the table hasn't been created yet, because a table must always contain all of its columns
                if (createsTable)
                {
                    if (!this.HasColumn(tableName, columnName))
                    {
                        this.AddColumn(tableName, columnName, type, false);
                    }
                }
                else
                {
                    if (!this.ColumnMatches(tableName, columnName, type))
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    private void SaveItems(params IStorableItem[] storableItems)
    {
        if (storableItems.Length == 0)
        {
            return;
        }

        var containsOnlyNewItems = ContainsOnlyNewItems(storableItems);

        lock (this.DatabaseAccessLock)
        {
            this.CheckDatabaseSizeIfTimeout(); // When receiving data, check DB file size in respect to maximum size and remove stuff if necessary, that's the most agressive that I think is resonable

            this.OpenDatabaseConnection();
            SqlCeTransaction sqlCeTransaction = ((SqlCeConnection)this.Connection).BeginTransaction();

            try
            {
                if (containsOnlyNewItems)
                {
                    this.InsertItemsBatch(storableItems);
                }
                else
                {
                    this.InsertItemsEach(storableItems);
                }

                sqlCeTransaction.Commit();
                this.OutOfDiskSpace = false;
            }
            catch (SqlCeException sqlCeException)
            {
                this.RollbackTransaction(sqlCeTransaction, sqlCeException);
            }
            finally
            {
                using (sqlCeTransaction) // Dispose transaction when done
                {
                }
            }
        }
    }

    /// <summary>
    /// Performs a bulk insert of data access items, which are assumed to -
    /// all having the same table and colmuns.  Because of this, a result
    /// set is created from the first item in order to verify that all -
    /// the columns exist for each item (when they're added to the result -
    /// set.
    /// </summary>
    /// <param name="storableItems">Items to insert to database.</param>
    private void InsertItemsBatch(IStorableItem[] storableItems)
    {
        using (SqlCeResultSet sqlCeResultSet = this.GetCommandForItem(storableItems[0]).ExecuteResultSet(ResultSetOptions.Updatable))
        {
            for (var i = 0; i < storableItems.Length;)
            {
                var storableItem = storableItems[i];
                this.InsertItem(sqlCeResultSet, storableItem);

                 ++i;
            }
        }
    }

    /// <summary>
    /// This is a more generic version of <see cref="InsertItemsBatch"/>
    /// which accepts input from multiple data sources.  Because of this -
    /// result sets are created each type row is being processed.
    /// </summary>
    /// <param name="storableItems">Items to be added.</param>
    private void InsertItemsEach(IStorableItem[] storableItems)
    {
        foreach (IStorableItem storableItem in storableItems)
        {
            SqlCeResultSet sqlCeResultSet = this.GetCommandForItem(storableItem).ExecuteResultSet(ResultSetOptions.Updatable);
            using (sqlCeResultSet) // Dispose the resultset when it's done
            {
                this.InsertItem(sqlCeResultSet, storableItem);
            }
        }
    }

    private void UpdateItem(IStorableItem storableItem, bool preserveAutoIdWhenReceivedDataStorableItems, object primaryKey, bool overwriteSameId)
    {
        if (storableItem == null)
        {
            return;
        }

        if (overwriteSameId && (!preserveAutoIdWhenReceivedDataStorableItems || primaryKey == null))
        {
            throw new ArgumentException("Could not add item to DB, because it did not have the same number of properties as the existing table.");
        }

        if (primaryKey == null)
        {
            primaryKey = storableItem.PrimaryKey;
        }

        // This lock is necessary, so the CheckDatabaseSize method doesn't execute, while the database is in use
        lock (this.DatabaseAccessLock)
        {
            this.CheckDatabaseSizeIfTimeout(); // When receiving data, check DB file size in respect to maximum size and remove stuff if necessary, that's the most agressive that I think is resonable

            this.OpenDatabaseConnection();
            SqlCeTransaction sqlCeTransaction = ((SqlCeConnection)this.Connection).BeginTransaction();

            try
            {
                using (SqlCeResultSet rs = this.GetCommandForItem(storableItem).ExecuteResultSet(ResultSetOptions.Updatable | ResultSetOptions.Scrollable))
                {
                    this.WriteItem(storableItem, rs, primaryKey, preserveAutoIdWhenReceivedDataStorableItems, overwriteSameId);
                }

                sqlCeTransaction.Commit();
            }
            catch (SqlCeException sqlCeException)
            {
                this.RollbackTransaction(sqlCeTransaction, sqlCeException);
            }
            finally
            {
                using (sqlCeTransaction) // Dispose transaction when done
                {
                }
            }
        }
    }

    private void SaveItemCollection(IEnumerable<IStorableItem> storableItems, bool preserveAutoIdWhenReceivedDataStorableItems)
    {
        // No insertions, no need to lock, etc
        if (!storableItems.Any())
        {
            return; // If there is no storable items in the enumeration, return
        }

        if (!storableItems.OfType<IStorableOverwriteItem>().Any())
        {
            var containsOnlyNewItems = ContainsOnlyNewItems(storableItems.ToArray());

            // This lock is necessary, so the CheckDatabaseSize method doesn't execute, while the database is in use
            lock (this.DatabaseAccessLock)
            {
                this.CheckDatabaseSizeIfTimeout(); // When receiving data, check DB file size in respect to maximum size and remove stuff if necessary, that's the most agressive that I think is resonable

                this.OpenDatabaseConnection();
                SqlCeTransaction sqlCeTransaction = ((SqlCeConnection)this.Connection).BeginTransaction();
                try
                {
                    if (containsOnlyNewItems)
                    {
                        this.WriteItemsToResultSet(storableItems, preserveAutoIdWhenReceivedDataStorableItems);
                    }
                    else
                    {
                        this.WriteItemsIndividually(storableItems, preserveAutoIdWhenReceivedDataStorableItems);
                    }

                    sqlCeTransaction.Commit();
                }
                catch (SqlCeException sqlCeException)
                {
                    this.RollbackTransaction(sqlCeTransaction, sqlCeException);
                }
                finally
                {
                    using (sqlCeTransaction) // Dispose transaction when done
                    {
                    }
                }
            }
        }
        else
        {
            this.SaveEachItem(storableItems, preserveAutoIdWhenReceivedDataStorableItems);
        }
    }

    #endregion
}
