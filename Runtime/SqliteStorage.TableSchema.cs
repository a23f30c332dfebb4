using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Peldevio.ApplicationFramework.Storage.Common;
using Storage.Providers.CommonDatabase;

internal partial class SqliteStorage : CommonDatabaseBase
{
	private string BuildCreateTableSql(IStorableItem item)
	{
		var wroteFirstColumn = false;
		var sb = new StringBuilder(ResourceStringDecoder.Decode("", 59746));

		sb.Append(item.TableName);
		sb.Append(ResourceStringDecoder.Decode("", 59373));
		wroteFirstColumn = true;

		AppendPropertyColumns(item, sb, ref wroteFirstColumn, false);

		sb.Append(ResourceStringDecoder.Decode("", 61410));

		return sb.ToString();
	}

	private void AppendColumnDefinition(IStorableItem item, StringBuilder sb, ref bool wroteFirstColumn, PersistentPropertyInfo modifiedProperty, bool valueOnly)
	{
		bool hasColumnName = false;
		bool isPrimaryKeyAutoIncrement = false;
		StringBuilder name = new StringBuilder();
		string tableColumnType = string.Empty;

		PropertyInfo columnRetrieveMethod = modifiedProperty.PropertyInfo;

		if (!wroteFirstColumn)
			name.Append(ResourceStringDecoder.Decode("", 59764));
		else
			wroteFirstColumn = false;

		var tableName = valueOnly ? item.TableName : columnRetrieveMethod.Name;

		if (!string.IsNullOrEmpty(tableName))
		{
			ValidateIdentifier(tableName);
			name.Append(tableName);
			hasColumnName = true;
		}

		name.Append(ResourceStringDecoder.Decode("", 61666));

		object columnValue;
		if (columnRetrieveMethod.PropertyType == typeof (object))
		{
			columnValue = columnRetrieveMethod.GetValue(item, null);
			if (columnValue == null)
			{
			    var exceptionMessage = "Write <" + tableName + "> Failure! Value can not be NULL";
				Log.Debug(exceptionMessage);
				throw new StorageException(exceptionMessage);
			}
			else
				tableColumnType = GetSqlTypeName(columnValue.GetType());
		}
		else
			tableColumnType = GetSqlTypeName(columnRetrieveMethod.PropertyType);

		var columnBuilder = new StringBuilder();
		if (modifiedProperty.IsPrimaryKey)
		{
			if (modifiedProperty.IsAutoIncremented)
			{
				if (tableColumnType.Equals(ResourceStringDecoder.Decode("", 63364)))
					columnBuilder.Append(ResourceStringDecoder.Decode("", 59285));
				else
				{
					isPrimaryKeyAutoIncrement = true;
					columnBuilder.Append(ResourceStringDecoder.Decode("", 60883));
				}
			}
			if (!isPrimaryKeyAutoIncrement)
				columnBuilder.Append(ResourceStringDecoder.Decode("", 61649));
		}

		if (!isPrimaryKeyAutoIncrement)
		{
			if (!string.IsNullOrEmpty(tableColumnType))
				name.Append(tableColumnType);
		}

		if (!string.IsNullOrEmpty(columnBuilder.ToString()))
			name.Append(columnBuilder);

		if (hasColumnName)
			sb.Append(name);
	}

	[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "StorageCollectionPersistAttribute")]
	[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "IEnumerable")]
	private void AppendPropertyColumns(IStorableItem item, StringBuilder sb, ref bool wroteFirstColumn, bool valueOnly)
	{
		foreach (var persistentPropertyInfo in GetPersistentPropertyInfos(item.GetType()))
		{
			var isCollection = persistentPropertyInfo.IsCollection;

			if (isCollection)
			{
				var collection = persistentPropertyInfo.PropertyInfo.GetValue(item, null);
				if (collection == null)
					continue;
				var cast = collection as IEnumerable;
				if (cast == null)
					throw new ArgumentException("PersistAttribute IsCollection was true, but the property is not a IEnumerable?");

				foreach (IStorableItem subItem in cast)
					AppendPropertyColumns(subItem, sb, ref wroteFirstColumn, true);
				continue;
			}

			AppendColumnDefinition(item, sb, ref wroteFirstColumn, persistentPropertyInfo, valueOnly);
		}
	}


	/// <summary>
	///     Retrieves the column infos for a specific typed object id.
	/// </summary>
	/// <param name="item">Item to the retrieve column infos from</param>
	/// <param name="targetQueryParameterCount">
	///     Target number of column infos.
	///     If the table holds exactly this number of columns, its columns are returned as they are.
	/// </param>
	/// <returns>
	///     The table's columns, or the columns that match the item's persistent properties.
	/// </returns>
	private IEnumerable<ColumnInfo> GetColumnInfosForItem(IStorableItem item, int targetQueryParameterCount)
	{
		var selector = new ColumnSelector();
		selector.Columns = GetTableColumns(item.TableName).ToList();

		if (selector.Columns.Count() == targetQueryParameterCount)
			return selector.Columns;

		var result = new List<PersistentPropertyInfo>();
		CollectPersistentProperties(item, ref result);

		return result.Where(selector.HasColumnForProperty).Select(selector.FindColumnForProperty);
	}

	/// <summary>
	///     Collects the persistent properties of an item, including those of collection items.
	/// </summary>
	/// <param name="item">Item to the retrieve column information</param>
	/// <param name="columnProperties">
	///     Ref parameter that will store the column properties.
	/// </param>
	[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "StorageCollectionPersistAttribute")]
	[SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "IEnumerable")]
	private void CollectPersistentProperties(IStorableItem item, ref List<PersistentPropertyInfo> columnProperties)
	{
		foreach (var persistentPropertyInfo in GetPersistentPropertyInfos(item.GetType()))
		{
			var isCollection = persistentPropertyInfo.IsCollection;

			if (isCollection)
			{
				var collection = persistentPropertyInfo.PropertyInfo.GetValue(item, null);
				if (collection == null)
					continue;
				var cast = collection as IEnumerable;
				if (cast == null)
					throw new ArgumentException("PersistAttribute IsCollection was true, but the property is not a IEnumerable?");

				foreach (IStorableItem subItem in cast)
					CollectPersistentProperties(subItem, ref columnProperties);
				continue;
			}
			columnProperties.Add(persistentPropertyInfo);
		}
	}

	/// <summary>
	///     Retrieves the column infos of a table.
	/// </summary>
	/// <param name="tableName"></param>
	/// <returns>An enumerable with column infos or an empty enumerable.</returns>
	private IEnumerable<ColumnInfo> GetTableColumns(string tableName)
	{
		if (!TableExists(tableName))
			return new Collection<ColumnInfo>();

		var tableInfo = GetTableInfo(tableName);
		return tableInfo.ColumnInfos;
	}


	/// <summary>
	///     Gets the primary key column
	/// </summary>
	/// <param name="tableName"></param>
	/// <returns></returns>
	private ColumnInfo GetPrimaryKeyColumn(string tableName)
	{
		var tableInfo = GetTableInfo(tableName);

		return tableInfo.PrimaryKeyColumnInfo;
	}


	/// <summary>
	///     Gets the cached table info of a table, loading it when it is missing.
	/// </summary>
	/// <param name="tableName"></param>
	/// <returns></returns>
	private TableInfo GetTableInfo(string tableName)
	{
        lock (DatabaseAccessLock)
        {
		    if (TableInfos.ContainsKey(tableName) == false || TableInfos[tableName] == null)
			    LoadTableInfo(tableName);

		    return TableInfos[tableName];
        }
	}


	/// <summary>
	///     Runs the table statement and clears the cached table info when it returns a result.
	/// </summary>
	/// <param name="tableName">Name of the table</param>
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private void RefreshTableCache(string tableName)
	{
		object exResult = null;

		ValidateSqlText(tableName);

		lock (DatabaseAccessLock)
		{
			using (var command = CreateCommandSafe())
			{
				command.CommandText = string.Format(CultureInfo.InvariantCulture, ResourceStringDecoder.Decode("", 59858), tableName);
				OpenDatabaseConnection(false);
				exResult = ExecuteScalarQuietly((SQLiteCommand)command);
			}

			if (exResult == null)
				return;

			if (TableInfos.ContainsKey(tableName))
			{
				TableInfos[tableName] = null;
				return;
			}
			TableInfos.Add(tableName, null);
		}
	}

	/// <summary>
	///     This refreshes the table column info cache.
	/// </summary>
	private void LoadTableInfo(string tableName)
	{
		try
		{
			var tableInfo = new TableInfo(QueryColumnInfos(tableName));

			try
			{
				var indexData = QueryIndexRecords(tableName);

				foreach (var index in indexData)
				{
					var context = new IndexContext();
					context.Index = index;

					var columnInfo = tableInfo.ColumnInfos.Single(context.MatchesColumnName);

					columnInfo.IndexName = context.Index.Statement;
					columnInfo.IndexDirection = context.Index.Direction;
				}
			}
			catch
			{
				// we don't want this to throw if accessing the index on Ipod
			}

			TableInfos[tableName] = tableInfo;
		}
		catch (StorageReaderException srEx)
		{
			Log.Error(ResourceStringDecoder.Decode("", 61452), srEx);
		}
	}

	/// <summary>
	///     Gets the table column data in the form of an enumeration.
	/// </summary>
	/// <param name="tableName">Name of the table to the column information from.</param>
	/// <returns></returns>
	private IEnumerable<ColumnInfo> QueryColumnInfos(string tableName)
	{
		var cmdText = string.Format(CultureInfo.InvariantCulture, ResourceStringDecoder.Decode("", 59492), tableName);

		return Query<IEnumerable<ColumnInfo>>(ReadColumns, cmdText, false);
	}

	/// <summary>
	///     Gets the collection of index data for a table
	/// </summary>
	/// <param name="tableName"></param>
	/// <returns></returns>
	private IEnumerable<IndexDefinition> QueryIndexRecords(string tableName)
	{
		var cmdText = string.Format(CultureInfo.InvariantCulture, ResourceStringDecoder.Decode("", 60612), tableName);

		return Query<IEnumerable<IndexDefinition>>(ReadIndexes, cmdText, false);
	}

	/// <summary>
	///     Rollback and handle exception from a transaction
	/// </summary>
	/// <param name="transaction">Transaction to be rolled back</param>
	/// <param name="ex">Exception to bubble up.</param>
	/// <remarks>
	///     This exists to prevent a dangling LOCK due to an incomplete Rollback that can occur
	///     if the database connection locks up and the SQLiteTransaction.Rollback throws an exception.
	/// </remarks>
	private void RollbackTransaction(DbTransaction transaction, Exception ex)
	{
		HandleSqliteError(ex, null);
		try
		{
			transaction.Rollback();
		}
		catch (SQLiteException rollbackException)
		{
			HandleSqliteError(rollbackException, null);
		}
	}
}
