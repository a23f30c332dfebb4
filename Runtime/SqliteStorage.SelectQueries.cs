/*
 * Builds and runs read-only queries on the SQLite connection. BuildSelectSql puts together the
 * command text from a table name, an optional column list, a parameterized where clause, optional
 * sort columns and an optional positive count. ExecuteReader opens the connection, binds the
 * where-expression values and executes the command, then passes the reader to a caller delegate
 * and returns its result. ExecuteReaderLocked, TableHasRows and CountRows all run under
 * DatabaseAccessLock, and ValidateSafeText rejects any text that contains a decoded marker string.
 */
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Storage.Providers.CommonDatabase;
using Storage.Providers.CommonDatabase.Query;
using Peldevio.ApplicationFramework.Storage.Query;
using Core.Utilities.Assertion;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IDisposable, IEnqueuedStorageOperations, IStorageScheme, IStorageQuery, IDatabaseManagerLegacy
{
	/// <summary>
	/// The result is cached in ColumnAliases under the column name plus a decoded suffix, so
	/// GetPrimaryKeyColumn runs only on the first call for each name and later calls return the
	/// stored string.
	/// </summary>
	private string BuildCachedColumnSql(string columnName)
	{
		string cacheKey = columnName + ResourceStringDecoder.Decode("", 61904);
		string columnString;
		if (this.ColumnAliases.TryGetValue(cacheKey, out columnString))
			return columnString;

		CommonDatabaseBase.ColumnInfo columnInfo = this.GetPrimaryKeyColumn(columnName);
		var sb = new StringBuilder(ResourceStringDecoder.Decode("", 59943), 120);
		sb.Append(columnName);
		sb.Append(ResourceStringDecoder.Decode("", 58388));
		sb.Append(columnInfo.ColumnName);
		sb.Append(ResourceStringDecoder.Decode("", 62285));
		columnString = sb.ToString();

		this.ColumnAliases.Add(cacheKey, columnString);
		return columnString;
	}

	/// <summary>
	/// Throws on a null or empty table name and on a negative count. A null column array makes it
	/// append one fixed fragment instead of a list. The where clause holds only placeholders, so
	/// the values must be bound to the same command from the same whereExpression, as ExecuteReader
	/// does.
	/// </summary>
	private static string BuildSelectSql(string tableName, string[] columns, WhereExpression whereExpression, int count, IEnumerable<SortColumn> sortColumns = null)
	{
		if (string.IsNullOrEmpty(tableName))
			throw new ArgumentException(ResourceStringDecoder.Decode("", 57722), ResourceStringDecoder.Decode("", 60561));

		ValidateSqlText(tableName);
		if (count < 0)
			throw new ArgumentOutOfRangeException(ResourceStringDecoder.Decode("", 60027), ResourceStringDecoder.Decode("", 60643));

		var query = new StringBuilder(ResourceStringDecoder.Decode("", 61404));
		if (columns == null)
			query.Append(ResourceStringDecoder.Decode("", 60417));
		else
		{
			// Null entries, empty entries and entries that contain the marker are rejected before
			// any column is joined into the text.
			if (columns.Contains<string>(null) || columns.Contains(string.Empty))
				throw new ArgumentException(ResourceStringDecoder.Decode("", 62633), ResourceStringDecoder.Decode("", 62022));
			if (columns.Any(DelegateCache.Instance.ContainsMarker))
				throw new ArgumentException(ResourceStringDecoder.Decode("", 62414), ResourceStringDecoder.Decode("", 62022));
			query.Append(ResourceStringDecoder.Decode("", 57527)).Append(string.Join(ResourceStringDecoder.Decode("", 60449), columns)).Append(ResourceStringDecoder.Decode("", 62273));
		}

		query.Append(ResourceStringDecoder.Decode("", 58913)).Append(tableName).Append(ResourceStringDecoder.Decode("", 62273));
		if (whereExpression != null)
			query.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));

		if (sortColumns != null)
		{
			// Every sort column is checked for the marker before anything is appended, so a bad
			// entry throws before the sort fragment is added.
			if (sortColumns.Any(DelegateCache.Instance.SortColumnContainsMarker))
				throw new ArgumentException(ResourceStringDecoder.Decode("", 62499), ResourceStringDecoder.Decode("", 60150));

			query.Append(ResourceStringDecoder.Decode("", 58141));
			bool first = true;
			foreach (SortColumn col in sortColumns)
			{
				// The separator goes before every entry except the first, so three sort columns
				// get two separators.
				if (first)
					first = false;
				else
					query.Append(ResourceStringDecoder.Decode("", 58539));

				query.Append(ResourceStringDecoder.Decode("", 63417)).Append(col.ColumnName).Append(ResourceStringDecoder.Decode("", 62273));

				// Only descending columns get an extra fragment; ascending columns get none.
				if (col.Direction == ListSortDirection.Descending)
					query.Append(ResourceStringDecoder.Decode("", 58641));
			}
		}

		// Zero means no count fragment. For example, a count of 5 appends the fragment followed by
		// "5".
		if (count > 0)
			query.Append(ResourceStringDecoder.Decode("", 58290)).Append(count);

		return query.ToString();
	}

	/// <summary>
	/// ValidateSqlText and ValidateIdentifier differ only in the parameter name the exception
	/// reports.
	/// </summary>
	private static void ValidateSqlText(string columnString)
	{
		ValidateSafeText(columnString, ResourceStringDecoder.Decode("", 62088));
	}

	private static void ValidateIdentifier(string columnString)
	{
		ValidateSafeText(columnString, ResourceStringDecoder.Decode("", 58662));
	}

	private static void ValidateSafeText(string columnString, string paramName)
	{
		// Null passes without a check. The exception message is formatted with paramName, which is
		// also passed as the exception's parameter name.
		if (columnString != null && columnString.Contains(ResourceStringDecoder.Decode("", 59006)))
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStringDecoder.Decode("", 57852), paramName), paramName);
	}

	/// <summary>
	/// Takes the lock that ExecuteReader itself does not take, so direct callers of ExecuteReader
	/// must already hold it.
	/// </summary>
	private T ExecuteReaderLocked<T>(Func<IDataReader, T> readRows, string tableName, WhereExpression whereExpression = null, string[] columns = null, int count = 0, IEnumerable<SortColumn> sortColumns = null)
	{
		Assert.IsNotNull<Func<IDataReader, T>>(readRows, ResourceStringDecoder.Decode("", 60620));
		Assert.IsNotNullOrEmpty(tableName, ResourceStringDecoder.Decode("", 62391));
		lock (this.DatabaseAccessLock())
		{
			return this.ExecuteReader<T>(readRows, tableName, whereExpression, columns, count, sortColumns);
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private T ExecuteReader<T>(Func<IDataReader, T> readRows, string tableName, WhereExpression whereExpression = null, string[] columns = null, int count = 0, IEnumerable<SortColumn> sortColumns = null)
	{
		Assert.IsNotNull<Func<IDataReader, T>>(readRows, ResourceStringDecoder.Decode("", 59209));
		Assert.IsNotNullOrEmpty(tableName, ResourceStringDecoder.Decode("", 62094));
		OpenDatabaseConnection(false);
		SQLiteCommand sqliteCommand = this.CreateCommandSafe();
		try
		{
			// If BuildSelectSql throws, the finally block still disposes the command.
			sqliteCommand.CommandText = BuildSelectSql(tableName, columns, whereExpression, count, sortColumns);
			if (whereExpression != null)
				WhereExpressionSerializer.SetParameters(whereExpression, new Func<string, object, DbParameter>(sqliteCommand.Parameters.AddWithValue));

			this.PrepareCommand(sqliteCommand);
			// The reader is disposed as soon as readRows returns. readRows must therefore read
			// everything it needs and not return the reader or a lazy sequence over it.
			using (SQLiteDataReader databaseData = this.ExecuteQueryReader(sqliteCommand))
				return readRows(databaseData);
		}
		finally
		{
			if (sqliteCommand != null)
				((IDisposable)sqliteCommand)?.Dispose();
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private bool TableHasRows(string tableName)
	{
		// The table name is checked before it is put into the text with string.Format.
		ValidateSqlText(tableName);
		lock (this.DatabaseAccessLock())
		{
			OpenDatabaseConnection(false);
			SQLiteCommand sqliteCommand = this.CreateCommandSafe();
			try
			{
				sqliteCommand.CommandText = string.Format(CultureInfo.InvariantCulture, ResourceStringDecoder.Decode("", 60202), tableName);
				// Unboxing to long? works only when the scalar is null or a boxed long.
				long? num = (long?)this.ExecuteScalarQuietly(sqliteCommand);
				long num1 = 1L;
				// Returns true only when the value is exactly 1. For example, 1 gives true, 0
				// gives false, and null gives false because HasValue is false.
				return num.GetValueOrDefault() == num1 & num.HasValue;
			}
			finally
			{
				if (sqliteCommand != null)
					((IDisposable)sqliteCommand)?.Dispose();
			}
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private long CountRows(string tableName, WhereExpression whereExpression = null)
	{
		ValidateSqlText(tableName);
		lock (this.DatabaseAccessLock())
		{
			// Starts at zero, so a null scalar result returns 0.
			long num = 0L;
			OpenDatabaseConnection(false);
			SQLiteCommand sqliteCommand = this.CreateCommandSafe();
			try
			{
				var stringBuilder = new StringBuilder(ResourceStringDecoder.Decode("", 63121), 120);
				stringBuilder.Append(tableName);
				stringBuilder.Append(ResourceStringDecoder.Decode("", 63456));
				if (whereExpression != null)
				{
					stringBuilder.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));
					// The where text and its parameters are added to the same command, which keeps
					// the placeholders and bound values matched.
					WhereExpressionSerializer.SetParameters(whereExpression, new Func<string, object, DbParameter>(sqliteCommand.Parameters.AddWithValue));
				}

				sqliteCommand.CommandText = stringBuilder.ToString();
				object scalarCommand = this.ExecuteScalarQuietly(sqliteCommand);
				if (scalarCommand != null)
					num = Convert.ToInt64(scalarCommand, (IFormatProvider)CultureInfo.InvariantCulture);
			}
			finally
			{
				if (sqliteCommand != null)
					((IDisposable)sqliteCommand)?.Dispose();
			}

			return num;
		}
	}
}
