using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Query;
using Peldevio.ApplicationFramework.Storage.Query;

internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage
{
	/// <summary>
	///     Builds a select statement for the specified source name, select columns, where expression, row limit and sort columns.
	/// </summary>
	/// <param name="procedureName">Name of the procedure.</param>
	/// <param name="selectColumns">The select columns.</param>
	/// <param name="whereExpression">The where expression.</param>
	/// <param name="preserveFirstRows">The number of rows to preserve at the beginning of the result.</param>
	/// <param name="sortAttributes">The sort expression.</param>
	/// <returns>The select statement.</returns>
	private static string GetSqlCeCreateProcedureStringWithoutStoredProcedureSupport(string procedureName, string[] selectColumns, WhereExpression whereExpression, int preserveFirstRows, IEnumerable<SortColumn> sortAttributes = null)
	{
		if (string.IsNullOrEmpty(procedureName))
		{
			throw new ArgumentException(CommonStrings.StoredProcedureNameNotSpecifiedAtAll, CommonStrings.ArgumentNameProcedureName);
		}
		string spName = procedureName;
		ValidateProcedureName(spName);
		if (preserveFirstRows < 0)
		{
			throw new ArgumentOutOfRangeException(CommonStrings.PreserveFirstRowsMustBe0OrHigher,
				CommonStrings.ArgumentNamePreserveFirstRows);
		}
		StringBuilder sb = new StringBuilder("SELECT ");
		if (preserveFirstRows > 0)
		{
			sb.Append("TOP ").Append(preserveFirstRows).Append(" ");
		}
		if (selectColumns == null)
		{
			sb.Append(StringResolver.Resolve("", 61774));
		}
		else
		{
			if (selectColumns.Contains(null) || selectColumns.Contains(""))
			{
				throw new ArgumentException(CommonStrings.ExceptionInvalidQueryContainingNullsAsSelectColumns, CommonStrings.ArgumentNameSelectColumns);
			}
			if (selectColumns.Any(ColumnNameSelectors.TokenPredicate ?? (ColumnNameSelectors.TokenPredicate = new Func<string, bool>(ColumnNameSelectors.Instance.ContainsToken))))
			{
				throw new ArgumentException(CommonStrings.ExceptionInvalidQueryContainingEmptyStrings, CommonStrings.ArgumentNameSelectColumns);
			}
			sb.Append(StringResolver.Resolve("", 58341)).Append(string.Join(", ", selectColumns)).Append(" ");
		}
		sb.Append(" FROM ").Append(procedureName).Append(" ");
		if (whereExpression != null)
		{
			sb.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));
		}
		if (sortAttributes == null)
		{
			return sb.ToString();
		}
		if (sortAttributes.Any(ColumnNameSelectors.SortColumnPredicate ?? (ColumnNameSelectors.SortColumnPredicate = new Func<SortColumn, bool>(ColumnNameSelectors.Instance.SortColumnContainsToken))))
		{
			throw new ArgumentException(CommonStrings.ExceptionInvalidSortExpressionContainingEmptyStrings, "sortExpressions");
		}
		sb.Append(" ORDER BY ");
		bool f = true;
		foreach (SortColumn sortAttribute in sortAttributes)
		{
			if (f)
			{
				f = false;
			}
			else
			{
				sb.Append(", ");
			}
			sb.Append(StringResolver.Resolve("", 61097)).Append(sortAttribute.ColumnName).Append(" ");
			if (sortAttribute.Direction == ListSortDirection.Descending)
			{
				sb.Append("DESC ");
			}
		}
		return sb.ToString();
	}

	/// <summary>
	///     Validates that the name of the stored procedure contains no semicolon.
	/// </summary>
	/// <exception cref="System.ArgumentException"></exception>
	/// <param name="procedureName"></param>
	private static void ValidateProcedureName(string procedureName)
	{
		ValidateContainsNoSemicolon(procedureName, CommonStrings.ArgumentNameProcedureName);
	}

	/// <summary>
	///     Validates that the given identifier contains no semicolon.
	/// </summary>
	/// <exception cref="System.ArgumentException"></exception>
	/// <param name="name"></param>
	private static void ValidateIdentifier(string name)
	{
		ValidateContainsNoSemicolon(name, StringResolver.Resolve("", 63593));
	}

	/// <summary>
	///     Throws when the value is not null and contains a semicolon.
	/// </summary>
	/// <exception cref="System.ArgumentException"></exception>
	/// <param name="value"></param>
	/// <param name="argumentName"></param>
	private static void ValidateContainsNoSemicolon(string value, string argumentName)
	{
		if (value == null)
		{
			return;
		}
		if (value.Contains(SqlStatements.Semicolon))
		{
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, CommonStrings.ExceptionProcedureNameOrNameCannotContainSemicolon, argumentName), argumentName);
		}
	}

	/// <summary>
	///     Executes the query built from the provided name
	/// </summary>
	/// <param name="sql"></param>
	/// <returns>True when the query returns exactly one; false otherwise.</returns>
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private bool ExecuteSQL(string sql)
	{
		ValidateProcedureName(sql);
		lock (DatabaseAccessLock)
		{
			OpenDatabaseConnection();
			using (SqlCeCommand command = (SqlCeCommand)CreateDbCommand())
			{
				command.CommandText = string.Format(CultureInfo.InvariantCulture, SqlCeSqlStatements.ExecuteWhere, sql);
				int? count = (int?)TryExecuteScalar(command);
				return count == 1;
			}
		}
	}

	/// <summary>
	///     Executes the select query
	/// </summary>
	/// <returns>The names returned by the query.</returns>
	private IEnumerable<string> ExecuteSQLQuery()
	{
		return Query<IEnumerable<string>>(CreateHelper.Create<string>, StringResolver.Resolve("", 63124));
	}

	/// <summary>
	///     Returns a new Data Adapter
	/// </summary>
	/// <returns>Data Adapter.</returns>
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private static DbDataAdapter CreateDataAdapter(string queryString, DbConnection connection)
	{
		return new SqlCeDataAdapter(queryString, (SqlCeConnection)connection);
	}
	private static DbDataAdapter CreateDataAdapter(DbCommand queryCommand)
	{
		return new SqlCeDataAdapter((SqlCeCommand)queryCommand);
	}

	/// <summary>
	///     Creates the generic data adapter.
	/// </summary>
	private DbDataAdapter CreateDataAdapter()
	{
		OpenDatabaseConnection();
		return CreateDataAdapter("", Connection);
	}

	/// <summary>
	///     Executes the provided command, reporting failures with a native error code of 0 or 28574 and rethrowing all others.
	/// </summary>
	/// <param name="command">The command.</param>
	private void ExecuteCreateProcedureCommand(DbCommand command)
	{
		try
		{
			command.ExecuteNonQuery();
		}
		catch (SqlCeException ex)
		{
			HandleSqlError(ex);
			int nativeError = ex.NativeError;
			if (nativeError != 0 && nativeError != 28574)
			{
				throw;
			}
			base.FireError(StorageErrorType.DataAccessFailure, CommonStrings.UnableToExecuteSql, StorageRequestAction.Insert);
		}
	}

	/// <summary>
	///     Executes the command built from the provided name, then the follow-up command for that name.
	/// </summary>
	/// <param name="name">The name.</param>
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private void ExecuteCommandForName(string name)
	{
		ValidateProcedureName(name);
		lock (DatabaseAccessLock)
		{
			using (DbCommand command = CreateDbCommand())
			{
				command.CommandText = string.Format(CultureInfo.InvariantCulture, StringResolver.Resolve("", 62451), name);
				ExecuteCreateProcedureCommand(command);
			}
			ExecuteFollowUpCommand(name);
		}
	}

	/// <summary>
	///     Executes the command built from the provided name, reconnects and executes the follow-up command for that name.
	/// </summary>
	/// <param name="name">The name.</param>
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private void ExecuteCommandForNameAndReconnect(string name)
	{
		ValidateProcedureName(name);
		lock (DatabaseAccessLock)
		{
			OpenDatabaseConnection();
			using (DbCommand command = CreateDbCommand())
			{
				command.CommandText = string.Format(CultureInfo.InvariantCulture, StringResolver.Resolve("", 61759), name);
				ExecuteCreateProcedureCommand(command);
			}
			CloseConnection();
			Connection.ConnectionString = DatabaseConnectionString;
			Connection.Open();
			ExecuteFollowUpCommand(name);
			Connection.Close();
			OpenDatabaseConnection();
		}
	}

	/// <summary>
	///     Executes the follow-up command built from the provided name.
	/// </summary>
	/// <param name="name">The name.</param>
	[SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
	private void ExecuteFollowUpCommand(string name)
	{
		ValidateProcedureName(name);
		OpenDatabaseConnection();
		using (DbCommand command = CreateDbCommand())
		{
			command.CommandText = string.Format(CultureInfo.InvariantCulture, StringResolver.Resolve("", 58656), name);
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	///     Creates the empty database
	/// </summary>
	/// <returns>False when a database already exists; true otherwise.</returns>
	private bool BootstrapEmptyDatabase()
	{
		lock (DatabaseAccessLock)
		{
			if (DatabaseExists())
			{
				return false;
			}
			Log.Debug(string.Format(CultureInfo.InvariantCulture, CommonStrings.ExceptionCannotBootstrapAnEmptyDatabaseBecauseOneExistNow,
				Thread.CurrentThread.ManagedThreadId));
			using (SqlCeEngine sqlCeEngine = new SqlCeEngine(DatabaseConnectionString))
			{
				sqlCeEngine.CreateDatabase();
			}
			VerifyDatabase();
		}
		return true;
	}

	/// <summary>
	///     Raises the created event.
	/// </summary>
	private void OnCreated()
	{
		if (createdHandler != null)
		{
			createdHandler.Fire(this, EventArgs.Empty);
		}
	}

	/// <summary>
	///     Sets the record fields for the given item. Collection properties are handled by recursing into their items.
	/// </summary>
	/// <param name="storableItem">The storable item to set the record fields for.</param>
	/// <param name="record"></param>
	/// <param name="isCollectionItem"></param>
	private void BuildInsertOrUpdateRecordFields(IStorableItem storableItem, ref SqlCeUpdatableRecord record, bool isCollectionItem)
	{
		Type type = storableItem.GetType();
		foreach (PersistentPropertyInfo pPI in base.GetPersistentPropertyInfos(type))
		{
			if (pPI.IsCollection)
			{
				IEnumerable items = pPI.PropertyInfo.GetValue(storableItem, null) as IEnumerable;
				if (items != null)
				{
					foreach (IStorableItem item in items)
					{
						BuildInsertOrUpdateRecordFields(item, ref record, true);
					}
				}
			}
			else if (!pPI.IsAutoIncremented)
			{
				object value = pPI.PropertyInfo.GetValue(storableItem, null);
				int ordinal = -1;
				string fieldName;
				if (isCollectionItem)
				{
					fieldName = storableItem.TableName;
				}
				else
				{
					fieldName = pPI.PropertyInfo.Name;
				}
				if (!string.IsNullOrEmpty(fieldName))
				{
					ordinal = record.GetOrdinal(fieldName);
				}
				if (value == null)
				{
					value = DBNull.Value;
				}
				object aParm = value;
				if (ordinal > -1)
				{
					try
					{
						record.SetValue(ordinal, aParm);
					}
					catch (InvalidCastException ex)
					{
						Log.Info(CommonStrings.ExceptionWhileSetingParammeter + aParm, ex);
						throw;
					}
					catch (FormatException ex)
					{
						Log.Info(CommonStrings.ExceptionWhileSetingParammeter + aParm, ex);
						throw;
					}
				}
			}
		}
	}
}
