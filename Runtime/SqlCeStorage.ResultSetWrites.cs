/*
 * Writes and deletes rows of a SQL Server Compact database through scrollable, updatable result
 * sets. These result sets are opened on table-direct commands that seek by the table's first
 * index. One command per table is built on first use and kept in commandCache under the table
 * name. The write paths create or adapt the table before building a command, while the delete path
 * works only on tables that are already loaded. WriteItem seeks each key, inserts the row when it
 * is absent and updates it only when the flag allows. Deletes run under DatabaseAccessLock in one
 * transaction that is rolled back on SqlCeException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

/// <summary>
/// This class provides ability to write and read local storage : SQL Compact Database file on Compact Framework device.
/// </summary>
internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IDatabaseManagerLegacy, IStorageScheme, IStorageQuery
{
	#region Private methods

	#region some common methods with overload parameters

	/// <summary>
	/// Overwrite items go to UpdateItem with their own key and primary key. Every other item is
	/// passed alone, as a one-element array, to SaveItemCollection.
	/// </summary>
	private void SaveEachItem(IEnumerable<IStorableItem> storableItems, bool addIfNotExisting)
	{
		foreach (IStorableItem storableItem in storableItems)
		{
			var storableOverwriteItem = storableItem as IStorableOverwriteItem;
			if (storableOverwriteItem != null)
			{
				UpdateItem(storableOverwriteItem.StorableItem, addIfNotExisting, storableOverwriteItem.OverwriteKey, storableOverwriteItem.OverwritePrimaryKey);
			}
			else
			{
				
				#region Insert Multiple data

		SaveItemCollection(new[] {storableItem}, addIfNotExisting);

		#endregion
			}
		}	
	}

	#endregion

	private void WriteItemsToResultSet(IEnumerable<IStorableItem> items, bool addIfNotExisting)
	{
		// One result set is opened from the first item's command and reused for all items, so
		// every item is written against that table's index. First throws when items is empty.
		using (SqlCeResultSet sqlCeResultSet = GetCommandForItem(items.First()).ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
		{
			foreach (var item in items)
			{
				WriteItem(item, sqlCeResultSet, item.PrimaryKey, addIfNotExisting, false);
			}
		}
	}

	private void WriteItemsIndividually(IEnumerable<IStorableItem> items, bool addIfNotExisitng)
	{
		foreach (var item in items)
		{
		    // A new result set is opened per item, so items here may belong to different tables.
		    using (var sqlCeResultSet = GetCommandForItem(item).ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
			{
				WriteItem(item, sqlCeResultSet, item.PrimaryKey, addIfNotExisitng, false);
			}
		}
	}

	private void DeleteItems(params IStorableItem[] deleteStorableItems)
	{
		if (!deleteStorableItems.Any())
		{
			return;
		}

		// A single item, or several from one table, is deleted by one DeleteRows call with all
		// keys in one transaction.
		var containsOnlyNewItems = ContainsOnlyNewItems(deleteStorableItems);

		if (containsOnlyNewItems)
		{
			DeleteRows(deleteStorableItems[0].TableName, deleteStorableItems.Select(i => (object) i.PrimaryKey).ToArray());
			return;
		}
	    // Mixed tables get one DeleteRows call, and so one transaction, per item.
	    for (var i = 0; i < deleteStorableItems.Length; )
		{
			var storableItem = deleteStorableItems[i];

			#region Delete a data

		    DeleteRows(storableItem.TableName, storableItem.PrimaryKey);
		    i++;

		    #endregion
		}
	}

	private void DeleteRows<T>(string tableName, params T[] primaryKeys)
	{
		// An unloaded table means there is nothing to delete, so the call returns quietly.
		if (!EnsureTableLoaded(tableName))
		{
			return;
		}

		if (primaryKeys.Length == 0)
		{
			return;
		}

		lock (DatabaseAccessLock)
		{
			this.OpenDatabaseConnection();

			var tableStorageRetrieveSqlCommand = GetOrCreateCommand(tableName);
			if (tableStorageRetrieveSqlCommand == null)
			{
				return;
			}

			using (var transaction = ((SqlCeConnection)Connection).BeginTransaction())
			{
				try
				{
					using (var sqlCeResultSet = tableStorageRetrieveSqlCommand.ExecuteResultSet(ResultSetOptions.Scrollable | ResultSetOptions.Updatable))
					{
						// The first key's type decides the mode for the whole array. If it is an
						// IStorableItem, each key is cast and its PrimaryKey is sought.
						var checkforOverridePrimaryKeys = primaryKeys[0] is IStorableItem;
						for (var i = 0; i < primaryKeys.Length; i++)
						{
							var primaryKey = primaryKeys[i];
							if (checkforOverridePrimaryKeys)
							{
								//use primary key
								if (sqlCeResultSet.Seek(DbSeekOptions.LastEqual, ((IStorableItem)primaryKey).PrimaryKey) == false)
								{
									// Keys not found are skipped rather than failing the batch.
									continue;
								}
							}
							else
							{
								if (sqlCeResultSet.Seek(DbSeekOptions.LastEqual, primaryKey) == false)
								{
									continue;
								}
							}
							// Read moves onto the sought row so that Delete removes it.
							sqlCeResultSet.Read();
							sqlCeResultSet.Delete();
						}
					}

					// Commit happens only after every key is handled, so a SqlCeException drops
					// all deletes of this call.
					transaction.Commit();
				}
				catch (SqlCeException exception)
				{
					RollbackTransaction(transaction, exception);
				}
			}
		}
	}

	private static bool ContainsOnlyNewItems(IStorableItem[] storableItem)
	{
		// Tables A, A gives true, and A, B gives false. Zero or one item always gives true.
		if (storableItem.Count() > 1)
			return !storableItem.Any(x => x.TableName != storableItem[0].TableName);

		return true;
	}
	#region WriteItem
	void WriteItem(IStorableItem data, SqlCeResultSet sqlCeResultSet, object searchKey, bool addIfNotExist, bool isInsertCommand)
	{
		// LastEqual seeks the last row matching the key in the index set by CreateTableCommand.
		var resultExists = sqlCeResultSet.Seek(DbSeekOptions.LastEqual, searchKey);
		{
			if (resultExists == false)
			{
				InsertItem(sqlCeResultSet, data);
				return;
			}
			// An existing row stays untouched unless addIfNotExist is true.
			if (addIfNotExist == false)
			{
				return;
			}
			sqlCeResultSet.Read();
			UpdateItem(sqlCeResultSet, data, isInsertCommand);
		}
	}

	private void InsertItem(SqlCeResultSet sqlCeResultSet, IStorableItem data)
	{
		SqlCeUpdatableRecord updateRecord = sqlCeResultSet.CreateRecord();
		BuildInsertOrUpdateRecordFields(data, ref updateRecord, false);
		sqlCeResultSet.Insert(updateRecord);
	}

	/// <summary>
	/// PopulateResultSet writes the item's values into the current row, and Update then stores
	/// them.
	/// </summary>
	private void UpdateItem(SqlCeResultSet sqlCeResultSet, IStorableItem data, bool isInsertCommand)
	{
		PopulateResultSet(data, sqlCeResultSet, false, false);
		sqlCeResultSet.Update();
	}

	private SqlCeCommand GetOrCreateCommand(string tableName)
	{
		SqlCeCommand sqlCommand;
		var hasPreparedSqlCommand = this.commandCache.TryGetValue(tableName, out sqlCommand);

		if (hasPreparedSqlCommand)
			return sqlCommand;

		// On a cache miss a command is built and cached only for a loaded table. Otherwise null is
		// returned, which DeleteRows treats as nothing to do.
		return EnsureTableLoaded(tableName) ? CreateTableCommand(tableName) : null;
	}

	private SqlCeCommand GetCommandForItem(IStorableItem data)
	{
		SqlCeCommand sqlCommand;
		var hasPreparedSqlCommand = this.commandCache.TryGetValue(data.TableName, out sqlCommand);

		if (hasPreparedSqlCommand)
			return sqlCommand;

		// The table is created or changed to fit the item before its command is built.
		CreateOrUpdateTable(data);

		return CreateTableCommand(data.TableName);
	}

	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private SqlCeCommand CreateTableCommand(string tableName)
	{
		ValidateIdentifier(tableName);

		SqlCeCommand sqlCommand = (SqlCeCommand)CreateDbCommand();

		if (sqlCommand == null)
			return null;

		sqlCommand.CommandText = tableName;
		sqlCommand.CommandType = CommandType.TableDirect;

		// The first name from GetIndexNames serves as the seek index. The index name is an empty
		// string when the table has no index names.
		sqlCommand.IndexName = GetPrimaryKeyIndexName(tableName);

		// Dictionary Add throws on a duplicate name, so this runs only after a cache miss.
		this.commandCache.Add(tableName, sqlCommand);

		return sqlCommand;
	}

	private string GetPrimaryKeyIndexName(string tableName)
	{
		var indexNames = GetIndexNames(tableName);
		return (indexNames == null || indexNames.Count == 0) ? String.Empty : indexNames[0];
	}

	private TResult QueryLocked<TResult>(
			Func<IDataReader, TResult> executeQuery,
			string commandText,
            WhereExpression whereExpression = null,
            string[] columns = null,
            int skip = 0,
            IEnumerable<SortColumn> sortColumns = null)
	{
		Assert.IsNotNull(executeQuery);
		Assert.IsNotNullOrEmpty(commandText);

		// Selects take the same lock as writes and deletes, so they never run alongside them.
		lock (DatabaseAccessLock)
		{
            return ExecuteSelectCommandInternal(executeQuery, commandText, whereExpression, columns, skip, sortColumns);
		}
	}
    
	
	#endregion
	#endregion
}
