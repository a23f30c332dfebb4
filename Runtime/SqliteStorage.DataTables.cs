/*
 * Reads whole SQLite tables into DataTables with their column descriptions, and writes such tables
 * back. LoadTableSchema selects every row under DatabaseAccessLock, fills a DataTable and builds
 * the column types from the cached TableInfo; it returns null when the fill fails.
 * SaveTableInTransaction runs RecreateIndexes and then InsertRows inside one transaction and hands
 * any SQLiteException to RollbackTransaction. The insert text and its parameters come from the
 * same non-autoincrement column list, so their order matches.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;

using System.Globalization;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;

using Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Common;

internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage
{
	/// <summary>
	/// Logs at debug level, then throws a StorageException naming this storage and the table, so it
	/// never returns normally.
	/// </summary>
	void ThrowTableError(string tableName)
	{
		string message = string.Format(CultureInfo.InvariantCulture, "Storage '{0}': access to table '{1}' failed.", Name, tableName);
		Log.Debug(message);
		throw new StorageException(message);
	}

	void RemoveTableInfo(string tableName)
	{
		lock (DatabaseAccessLock)
		{
			TableInfos.Remove(tableName);
		}
	}

	/// <summary>
	/// Only resets an existing cache entry to null and keeps the key; a table without an entry gets
	/// none added.
	/// </summary>
	void EnsureTableInfo(string tableName)
	{
		lock (DatabaseAccessLock)
		{
			if (TableInfos.ContainsKey(tableName))
			{
				TableInfos[tableName] = null;
			}
		}
	}

	static string[] AddColumnParameters(DbCommand command, IEnumerable<IStorageColumnType> list)
	{
		IList<string> names = new List<string>();
		foreach (var column in list)
		{
			if (column.IsAutoIncrement)
			{
				continue;
			}

			DbType dbType = ParseDbType(column.DataType.Name);
			command.Parameters.Add(new SQLiteParameter("@" + column.Name, dbType));
			names.Add(column.Name);
		}

		return names.ToArray();
	}

	static string QuoteIdentifier(string name)
	{
		// Doubles embedded quotes, so a"b becomes "a""b"; null is treated as an empty name.
		return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
	}

	static string BuildInsertStatement(string tableName, IEnumerable<IStorageColumnType> list)
	{
		var query = new StringBuilder();
		query.Append(string.Format(CultureInfo.InvariantCulture, "INSERT INTO {0}", QuoteIdentifier(tableName)));
		query.Append("(");

		foreach (var column in list)
		{
			if (!column.IsAutoIncrement)
			{
				query.Append('[');
				query.Append(column.Name);
				query.Append("], ");
			}
		}
		// Strips the ", " left after the last column name.
		query.Remove(query.Length - 2, 2);
		query.Append(") VALUES (");
		foreach (var column in list)
		{
			if (!column.IsAutoIncrement)
			{
				query.Append('@');
				query.Append(column.Name);
				query.Append(", ");
			}
		}
		query.Remove(query.Length - 2, 2);
		query.Append(')');

		return query.ToString();
	}

	/// <summary>
	/// Only primary-key columns with a nonzero AutoIncrementStep yield an index: a negative step
	/// gives descending, a positive step ascending, and zero is skipped.
	/// </summary>
	static IEnumerable<IndexDefinition> ReadColumnIndexes(DataTable table)
	{
		var list = new List<IndexDefinition>();
		foreach (DataColumn col in table.Columns)
		{
			var isPrimaryColumn = IsPrimaryKeyColumn(col, table.PrimaryKey);
			if (!isPrimaryColumn)
			{
				continue;
			}

			IndexDirection index = IndexDirection.NONE;
			var isAutointrementColumn = col.AutoIncrementStep < 0;
			if (isAutointrementColumn)
			{
				index = IndexDirection.DESCENDING;
			}
			else if (col.AutoIncrementStep > 0)
			{
				index = IndexDirection.ASCENDING;
			}

			if (index == IndexDirection.NONE)
			{
				continue;
			}

			list.Add(new IndexDefinition(table.TableName, col.ColumnName, index, null));
		}

		return list;
	}

	/// <summary>
	/// Unlike ReadColumnIndexes, this skips primary-key columns and keeps every other column whose
	/// direction is not NONE.
	/// </summary>
	static IEnumerable<IndexDefinition> CollectColumnIndexes(string tableName, IEnumerable<IStorageColumnType> columnTypes)
	{
		var list = new List<IndexDefinition>();
		foreach (var col in columnTypes)
		{
			if (col.IsPrimaryKey)
			{
				continue;
			}

			if (col.IndexDirection != IndexDirection.NONE)
			{
				list.Add(new IndexDefinition(tableName, col.Name, col.IndexDirection, null));
			}
		}

		return list;
	}

	static bool IsPrimaryKeyColumn(DataColumn column, DataColumn[] primaryKeys)
	{
		// Compares DataColumn references, so only a column object from this table's own PrimaryKey
		// array matches.
		return primaryKeys.Any(key => column == key);
	}

	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	StorageDataTable LoadTableSchema(string tableName)
	{
		List<IStorageColumnType> list;

		// The lock is entered before the try, so the finally releases it only after it was
		// acquired.
		Monitor.Enter(DatabaseAccessLock);

		try
		{
			list = new List<IStorageColumnType>();

			OpenDatabaseConnection(false);
			DbCommand command = GetConnection(false).CreateCommand();

			try
			{
				DataTable table = new DataTable
				{
					Locale = System.Globalization.CultureInfo.InvariantCulture
				};
				command.CommandText = string.Format(CultureInfo.InvariantCulture, "SELECT * FROM {0}", QuoteIdentifier(tableName));

				TableInfo tableInfo = GetTableInfo(tableName);
				var columnInfos = tableInfo.ColumnInfos.ToArray();

				// Fill fails softly only on InvalidOperationException. Other exceptions propagate
				// after the command is disposed and the lock is released.
				bool wasFillSucessful = TryFillTable(table, columnInfos, (SQLiteCommand)command);

				if (wasFillSucessful)
				{
					ColumnInfo primaryKeyColumnInfo = tableInfo.PrimaryKeyColumnInfo;
					var primaryColumnName = String.Empty;
					// Without a cached primary-key column, no column is marked primary or
					// autoincrement.
					if (primaryKeyColumnInfo != null) {
						primaryColumnName = primaryKeyColumnInfo.ColumnName;
						table.Columns[primaryColumnName].AutoIncrement = primaryKeyColumnInfo.IsAutoIncrement;
						table.PrimaryKey = new DataColumn[] { table.Columns[primaryColumnName] };
					}

					foreach (var columnInfo in columnInfos)
					{
						var name = columnInfo.ColumnName;
						var type = table.Columns[name].DataType;
						var direction = columnInfo.IndexDirection;

						var isPrimary = !string.IsNullOrEmpty(primaryColumnName) && primaryColumnName == name;
						var isAutoIncrement = isPrimary && table.Columns[primaryColumnName].AutoIncrement;

						var resColType = new StorageColumnType(name, type, isPrimary, isAutoIncrement, direction);
						list.Add(resColType);
					}

					table.TableName = tableName;
					return new StorageDataTable { DataTable = table, ColumnTypes = list };
				}
				else
				{
					// A failed fill yields null rather than a partly filled table, so callers must
					// check the result.
					table.Dispose();
					return null;
				}
			}
			finally
			{
				if (command != null)
				{
					command.Dispose();
				}
			}
		}
		finally
		{
			Monitor.Exit(DatabaseAccessLock);
		}
	}

	[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "columnInfos")]
	bool TryFillTable(DataTable targetTable, ColumnInfo[] columnInfos, SQLiteCommand command)
	{
		try
		{
			using (var adapter = new SQLiteDataAdapter(command))
			{
				adapter.Fill(targetTable);
			}
		}
		catch (InvalidOperationException e)
		{
			LogError("Failure at filling the database table locally. See following message of applied exception: " + e.Message);
			return false;
		}

		return true;
	}

	void SaveTableInTransaction(StorageDataTable table)
	{
		lock (DatabaseAccessLock)
		{
			OpenDatabaseConnection(false);
			// Index recreation and the inserts both run on this connection, and the commit happens
			// only if both complete.
			using (var tr = GetConnection(false).BeginTransaction())
			{
				try
				{
					// The table is created first, so the INSERT statements have a target.
					RecreateIndexes(table);
					InsertRows(table);
					tr.Commit();
				}
				catch (SQLiteException se)
				{
					RollbackTransaction(tr, se);
				}
			}
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	void InsertRows(StorageDataTable table)
	{
		string commandText = BuildInsertStatement(table.DataTable.TableName, table.ColumnTypes);
		using (var command = GetConnection(false).CreateCommand())
		{
			command.CommandText = commandText;
			var names = AddColumnParameters(command, table.ColumnTypes);
			int i;
			foreach (DataRow row in table.DataTable.Rows)
			{
				// The single command is reused for every row. Parameter i receives the value for
				// names[i] because both were added in the same order.
				for (i = 0; i < names.Length; i++)
				{
					command.Parameters[i].Value = row[names[i]];
				}
				command.ExecuteNonQuery();
			}
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	void RecreateIndexes(StorageDataTable table)
	{
		lock (DatabaseAccessLock)
		{
			OpenDatabaseConnection(false);
			using (var command = CreateCommandSafe())
			{
				command.CommandText = BuildCreateTableSql(table);
				TryExecuteNonQuery(command);
			}
			var cols = table.ColumnTypes;
			// Without ColumnTypes, index definitions are read from the DataTable's autoincrement
			// settings; otherwise they come from the column types.
			var query = cols == null ? ReadColumnIndexes(table.DataTable) : CollectColumnIndexes(table.DataTable.TableName, table.ColumnTypes);
			WritePropertyRows(query);
			// Reloads the table's info so the cache reflects the table just written.
			LoadTableInfo(table.DataTable.TableName);
		}
	}
}
