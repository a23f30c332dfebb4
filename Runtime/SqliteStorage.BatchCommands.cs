/*
 * Writes and deletes rows in SQLite tables and builds the SQL text and parameters for those
 * writes. SaveItems groups items by table and key, then hands each group's primary keys to
 * RunInTransaction, which runs ExecuteBatch inside one transaction and rolls back on a SQLite
 * error. QueryWhere assembles a DELETE with an optional primary-key subselect for limit and sort.
 * GetColumnList and BuildCommandText cache their generated statements in ColumnAliases, and
 * AddParameters fills positional "@n" parameters from an item's persistent properties.
 * DatabaseAccessLock serializes connection use, and each write or delete ends with
 * CheckDatabaseSizeIfTimeout while the lock is still held.
 */
#define CODE_ANALYSIS

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Storage.Providers.CommonDatabase;
using Storage.Providers.CommonDatabase.Query;
using Peldevio.ApplicationFramework.Storage.Query;

// ReSharper disable once CheckNamespace
internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IStorageScheme, IStorageQuery, IDatabaseManagerLegacy
{
	#region Actions

  // ReSharper disable once MethodTooLong
  private void SaveItems(params IStorableItem[] storableItems)
  {
      // Returns on an empty array, so no table lookup or transaction is started.
      if (!storableItems.Any())
          return;

      foreach (var items in BatchByTableAndKey(storableItems))
      {
          // Each batch is taken to share one table, so its first element supplies the table name.
          var tableName = items[0].TableName;
          RunInTransaction(tableName, items.Select(DelegateCache.Instance.GetPrimaryKey).ToArray());
      }
  }

  private void RunInTransaction<T>(string tableName, params T[] objects)
  {
      // A missing table makes the call return without doing anything and without raising an error.
      var table = TableExists(tableName);
      if (!table)
          return;

      var hasNothingToInsert = !objects.Any();
      if (hasNothingToInsert)
          return;

      lock (DatabaseAccessLock)
      {
          // The connection is opened inside the lock before the transaction starts, so no other
          // thread can use it in between.
          OpenDatabaseConnection(false);
          using (var transaction = GetConnection(false).BeginTransaction())
          {
              try
              {
                  ExecuteBatch(tableName, transaction, objects);
                  transaction.Commit();
              }
              catch (SQLiteException ex)
              {
                  // Only SQLiteException is caught and rolled back; any other exception leaves
                  // this method.
                  RollbackTransaction(transaction, ex);
              }
          }

          // Runs after both commit and rollback, still under the lock.
          CheckDatabaseSizeIfTimeout();
      }
  }

  [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
  private void QueryWhere(string tableName, WhereExpression where, int limit, IEnumerable<SortColumn> sort)
  {
        // Zero means no limit, so only negative values are rejected.
        if (limit < 0)
          throw new ArgumentOutOfRangeException("limit", "Limit must be 0 (no limit), or a positive integer.");

      var table = TableExists(tableName);
      if (!table)
          return;

      lock (DatabaseAccessLock)
      {
          using (var selectCommand = (SQLiteCommand)CreateCommandSafe())
          {
              var sql = new StringBuilder("DELETE FROM ", 120);
              sql.Append(tableName);
              sql.Append(" WHERE ");

              // With a limit or sort, rows are matched by primary key against a subselect; SQLite
              // uses the first row of a scalar subquery on the right of "=", so the deletion
              // matches the key that the subselect yields first.
              if (limit != 0 || sort != null)
              {
                  var autoIncrementColumn = GetPrimaryKeyColumn(tableName);
                  sql.Append("[").Append(autoIncrementColumn.ColumnName).Append("] = (");
                  sql.Append(BuildSelectSql(tableName, new[] { autoIncrementColumn.ColumnName }, where, limit, sort));
                  sql.Append(")");
              }
              else if (where != null)
                  sql.Append(WhereExpressionSerializer.ToParameterizedWhereString(where));

              // Parameters are bound in both branches whenever a where expression is given.
              if (where != null)
                  WhereExpressionSerializer.SetParameters(where, selectCommand.Parameters.AddWithValue);

              selectCommand.CommandText = sql.ToString();

              TryExecuteNonQuery(selectCommand);
          }

          CheckDatabaseSizeIfTimeout();
      }
  }

    #endregion

    #region Helpers

    // ReSharper disable once MethodTooLong
    private string GetColumnList(IStorableItem storableItem)
    {
        // The key for table "Orders" is "Orders-columns", which keeps it apart from the keys
        // BuildCommandText uses.
        var cacheKey = storableItem.TableName + "-columns";
        string cachedText;
        if (ColumnAliases.TryGetValue(cacheKey, out cachedText))
            return cachedText;

        // If the table is missing, DeleteItem is called on the item before the column list is
        // read.
        if (!TableExists(storableItem.TableName))
            DeleteItem(storableItem);

        var columns = GetTableColumns(storableItem.TableName).Where(DelegateCache.Instance.IsNotAutoIncrement);
        var commandText = new StringBuilder();
        commandText.Append("INSERT OR REPLACE INTO ").Append(storableItem.TableName);
        commandText.Append(" (").Append(string.Join(",", columns.Select(DelegateCache.Instance.GetColumnNameForIndex).ToArray())).Append(")");
        commandText.Append(" VALUES (");
        // Counts the same auto-increment-filtered columns that were joined above, so there is
        // exactly one placeholder per listed column.
        var numColumns = columns.Count();
        for (var columnIndex = 0; columnIndex < numColumns; columnIndex++)
        {
            if (columnIndex > 0)
                commandText.Append(",");
            commandText.Append(GetPlaceholderText(columnIndex));
        }
        commandText.Append(")");
        cachedText = commandText.ToString();
        ColumnAliases.Add(cacheKey, cachedText);
        return cachedText;
    }

    // ReSharper disable once MethodTooLong
    private string BuildCommandText(IStorableItem storableItem, bool updateOnDuplicate, bool performReplaceOnDuplicate, int maxBatchSize)
    {
        var columnBuilder = new ColumnDefinitionBuilder();
        // Two booleans are appended as text, so table "Orders", type "Order", true and false give
        // "OrdersOrder-TrueFalse"; each flag pair gets its own cached statement.
        var commandPrefix = storableItem.TableName + storableItem.GetType().Name + "-" + updateOnDuplicate + performReplaceOnDuplicate;
        string commandText;
        if (ColumnAliases.TryGetValue(commandPrefix, out commandText))
            return commandText;

        // EnsureTable runs only on a cache miss, because a hit has already returned.
        EnsureTable(storableItem);
        columnBuilder.Columns = GetColumnInfosForItem(storableItem, maxBatchSize);
        var sql = new StringBuilder();
        // Update-then-insert: the UPDATE changes an existing row found through @rowKey, and the
        // following INSERT OR IGNORE adds the row only when no row with that key exists.
        if (performReplaceOnDuplicate)
        {
            var keyColumn = GetPrimaryKeyColumn(storableItem.TableName);
            sql.Append("UPDATE ");
            sql.Append(storableItem.TableName);
            sql.Append(" SET ");
            var assignments = columnBuilder.Columns.Select(columnBuilder.BuildColumnSql).ToArray();
            sql.Append(string.Join(",", assignments));
            sql.Append(" WHERE ");
            sql.Append(keyColumn.ColumnName);
            sql.Append(" = @rowKey");
            sql.Append("; INSERT OR IGNORE INTO ");
        }
        else
        {
            sql.Append("INSERT");
            // Outside the replace path, updateOnDuplicate decides between plain INSERT and INSERT
            // OR REPLACE.
            sql.Append(updateOnDuplicate ? " OR REPLACE" : string.Empty);
            sql.Append(" INTO ");
        }

        sql.Append(storableItem.TableName);
        sql.Append(" (");
        sql.Append(string.Join(",", columnBuilder.Columns.Select(DelegateCache.Instance.GetColumnNameForSelect).ToArray()));
        sql.Append(") VALUES (");
        for (var columnIndex = 0; columnIndex < columnBuilder.Columns.Count(); columnIndex++)
        {
            if (columnIndex > 0)
                sql.Append(",");
            sql.Append(GetPlaceholderText(columnIndex));
        }
        sql.Append(performReplaceOnDuplicate ? ");" : ")");

        commandText = sql.ToString();
        ColumnAliases.Add(commandPrefix, commandText);
        return commandText;
    }

    // ReSharper disable once MethodTooLong
    private void AddParameters(SQLiteCommand command, IStorableItem storableItem, bool updatePreExisting, ref int num, bool includeKey = false, bool onlyIncludeKey = true, object key = null, bool addKeyParameterForStorable = false)
    {
        var persistentPropertyInfos = GetPersistentPropertyInfos(storableItem.GetType());
        // The supplied key replaces the primary-key property's own value only when neither
        // includeKey nor addKeyParameterForStorable is set and a key is given.
        var passInKeyParameter = !includeKey && !addKeyParameterForStorable && key != null;
        string columnName = null;
        if (passInKeyParameter)
            columnName = GetPrimaryKeyColumn(storableItem.TableName).ColumnName;
        foreach (var propertyInfo in persistentPropertyInfos)
        {
            if (propertyInfo.IsCollection)
            {
                var list = propertyInfo.PropertyInfo.GetValue(storableItem, null) as IEnumerable;
                if (list != null)
                    foreach (IStorableItem child in list)
                        AddParameters(command, child, updatePreExisting, ref num, true);
                continue;
            }

            // Auto-increment properties are skipped unless includeKey is set or onlyIncludeKey is
            // false.
            if (!includeKey && onlyIncludeKey && propertyInfo.IsAutoIncremented)
                continue;

            var nonNullableValue = !passInKeyParameter || !propertyInfo.PropertyInfo.Name.Equals(columnName)
                ? NonNull(propertyInfo.PropertyInfo.GetValue(storableItem, null), false)
                : key;

            // When true, each value becomes a new "@n" parameter; when false, the value overwrites
            // the existing parameter at position num, so the command must already hold that many
            // parameters.
            if (updatePreExisting)
                command.Parameters.Add(new SQLiteParameter("@" + num.ToString(CultureInfo.InvariantCulture), nonNullableValue));
            else
                ((SQLiteParameter)command.Parameters[num]).Value = nonNullableValue;
            num++;
        }
        if (!addKeyParameterForStorable)
            return;

        // With num at 3, the array holds @rowKey followed by copies of parameters 0 to 2, renamed
        // @3, @4 and @5, which leaves num at 6.
        var parameters = new SQLiteParameter[num + 1];
        parameters[0] = new SQLiteParameter("@rowKey", key);
        for (var parameterIndex = 0; parameterIndex < parameters.Length - 1; parameterIndex++)
            parameters[parameterIndex + 1] = new SQLiteParameter("@" + num++.ToString(CultureInfo.InvariantCulture), ((SQLiteParameter)command.Parameters[parameterIndex]).Value);

        if (updatePreExisting)
        {
            command.Parameters.AddRange(parameters);
            return;
        }

        // Writes the array into positions starting at parameters.Length - 1, so with four entries
        // positions 3 to 6 are replaced.
        for (var parameterIndex = 0; parameterIndex < parameters.Length; parameterIndex++)
            command.Parameters[parameters.Length - 1 + parameterIndex] = parameters[parameterIndex];
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void ExecuteBatch<T>(string tableName, DbTransaction transaction, params T[] objects)
    {
        // The lock is re-entered when called from RunInTransaction; Monitor locks are reentrant
        // for the same thread, so this does not deadlock.
        lock (DatabaseAccessLock)
        {
            using (var command = (SQLiteCommand)CreateCommandSafe())
            {
                var sql = BuildCachedColumnSql(tableName);
                // A null statement returns without executing anything, and the caller still
                // commits the empty transaction.
                if (sql == null)
                    return;

                command.CommandText = sql;
                command.Transaction = (SQLiteTransaction)transaction;

                foreach (var singleObject in objects)
                {
                    // Each object runs the same statement bound only to "@key", so earlier
                    // bindings must be cleared first.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@key", singleObject);
                    command.ExecuteNonQuery();
                }
            }
        }
    }

    #endregion
}
