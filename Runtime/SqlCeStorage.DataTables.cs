using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase;

/// <summary>
///   SQL CE database
/// </summary>
internal sealed partial class SqlCeStorage : CommonDatabaseBase
{
  /// <summary>
  ///   Verifies the database.
  /// </summary>
  /// <returns>VerificationResult</returns>
  protected override VerificationResult VerifyDatabase()
  {
    VerificationResult verificationResult = VerificationResult.UnknownError;

    do
    {
      try
      {
        using (var engine = new SqlCeEngine(DatabaseConnectionString))
        {
          VerifyOption verifyption;

          if (Environment.OSVersion.Platform == PlatformID.WinCE)
          {
            verifyption = VerifyOption.Default;
          }
          else
          {
            verifyption = VerifyOption.Enhanced;
          }

          if (engine.Verify(verifyption))
          {
            verificationResult = VerificationResult.Success;
            break;
          }

          // Empty file open test
          File.OpenRead(FilePath).Dispose();
        }
      }
      catch (SqlCeException exception)
      {
        HandleSqlError(exception);
      }
      catch (IOException)
      {
        verificationResult = VerificationResult.FileNotFound;
      }
    }
    while (false);

    if (verificationResult == VerificationResult.Success)
    {
      Log.InfoFormat(Resources.MssqlceVerificationSuccess, FileName);
    }
    else
    {
      Log.ErrorFormat(Resources.MssqlceVerificationFail, FileName);
    }

    return verificationResult;
  }

  /// <summary>
  ///   Closes the database connection, clears the cached table information and creates a new connection.
  /// </summary>
  private void ResetConnection()
  {
    if (Connection.State != ConnectionState.Closed)
    {
      Connection.Close();
      tableCache.Clear();
    }

    Connection.Dispose();

    Connection = new SqlCeConnection();
  }

  /// <summary>
  /// Indicates whether the specified column is in the specified table
  /// </summary>
  /// <param name="tableName">A table name to verify</param>
  /// <param name="columnName">A column name to verify</param>
  /// <returns>True if the specified column is in the table, otherwise False</returns>
  private bool HasColumn(string tableName, string columnName)
  {
    if (!EnsureTableLoaded(tableName))
    {
      return false;
    }

    ValidateIdentifier(columnName);
    return GetColumnNames(tableName).Contains(columnName);
  }

  /// <summary>
  /// Removes the cached table information
  /// </summary>
  /// <param name="tableName">A table name to be removed</param>
  private void RemoveTableInfo(string tableName)
  {
    lock (DatabaseAccessLock)
    {
      tableCache.Remove(tableName);
    }
  }

  /// <summary>
  /// Resets the cached information of a table to blank information
  /// </summary>
  /// <param name="tableName">A table name</param>
  private void EnsureTableInfo(string tableName)
  {
    lock (DatabaseAccessLock)
    {
      if (tableCache.ContainsKey(tableName))
      {
        tableCache[tableName] = null;
      }
    }
  }

  /// <summary>
  /// Gets a data table
  /// </summary>
  /// <param name="tableName">A table name</param>
  /// <returns>A <see cref="StorageDataTable"/> object</returns>
  [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
  [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
  private StorageDataTable GetTableSchema(string tableName)
  {
    ColumnInfo primaryKeyColumn = null;
    string primaryKeyName;

    lock (DatabaseAccessLock)
    {
      var storageColumnTypes = new List<IStorageColumnType>();
      OpenDatabaseConnection();

      using (DbCommand command = Connection.CreateCommand())
      {
        var dataTable = new DataTable { Locale = CultureInfo.InvariantCulture };

        command.CommandText = String.Format(CultureInfo.InvariantCulture, SelectAllQueryFormat, tableName);

        if (!FillTable(dataTable, (SqlCeCommand)command))
        {
          dataTable.Dispose();
          return null;
        }

        TableInfo tableInfo = GetTableInfo(tableName);

        primaryKeyColumn = tableInfo.PrimaryKeyColumnInfo;
        primaryKeyName = String.Empty;

        if (primaryKeyColumn != null)
        {
          primaryKeyName = primaryKeyColumn.ColumnName;
          dataTable.Columns[primaryKeyName].AutoIncrement = primaryKeyColumn.IsAutoIncrement;
          dataTable.PrimaryKey = new[] { dataTable.Columns[primaryKeyName] };
        }

        foreach (ColumnInfo columnInfo in tableInfo.ColumnInfos)
        {
          string name = columnInfo.ColumnName;
          Type type = dataTable.Columns[name].DataType;
          IndexDirection indexDirection = columnInfo.IndexDirection;

          bool isPrimaryKey = !String.IsNullOrEmpty(primaryKeyName) && primaryKeyName == name;
          bool isAutoIncrement = isPrimaryKey && dataTable.Columns[primaryKeyName].AutoIncrement;

          var columnType = new StorageColumnType(name, type, isPrimaryKey, isAutoIncrement, indexDirection);

          storageColumnTypes.Add(columnType);
        }

        dataTable.TableName = tableName;
        return new StorageDataTable { DataTable = dataTable, ColumnTypes = storageColumnTypes };
      }
    }
  }

  /// <summary>
  /// Executes a query
  /// </summary>
  /// <param name="dataTable">A <see cref="DataTable"/> result to return</param>
  /// <param name="command">A <see cref="SqlCeCommand"/> object</param>
  /// <returns>True if success, otherwise False</returns>
  private static bool FillTable(DataTable dataTable, SqlCeCommand command)
  {
    try
    {
      using (var dataAdapter = new SqlCeDataAdapter(command))
      {
        dataAdapter.Fill(dataTable);
      }
      return true;
    }
    catch (SqlCeException exception)
    {
      Log.Error(Resources.ErrorMssqlceExcute, exception);
      return false;
    }
  }

  /// <summary>
  /// Loads the metadata stored for a name
  /// </summary>
  /// <param name="propertyNamame">A name</param>
  /// <returns>A <see cref="ColumnReference"/> object</returns>
  [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
  private ColumnReference LoadTableMetadata(string propertyNamame)
  {
    var propertyData = new ColumnReference { ColumnName = String.Empty, IsFlagged = false };
    string propertyLiteral = EscapeStringLiteral(propertyNamame);

    lock (DatabaseAccessLock)
    {
      OpenDatabaseConnection();

      using (DbCommand command = Connection.CreateCommand())
      {
        command.CommandText = string.Concat(Resources.CommandSelectPrimayKeyByPropertyName, propertyLiteral, Resources.CommandRequestOnlyOneRow);
        using (DbDataReader reader = command.ExecuteReader())
        {
          if (reader.Read())
          {
            propertyData.ColumnName = reader.GetValue(0) as string;
          }
        }
      }

      if (String.IsNullOrEmpty(propertyData.ColumnName))
      {
        return propertyData;
      }

      using (DbCommand command = Connection.CreateCommand())
      {
        command.CommandText = string.Concat(Resources.CommandSelectIsPrimaryKeyByPropertyName, propertyLiteral, Resources.CommandRequestOnlyOneRow);
        using (DbDataReader reader = command.ExecuteReader())
        {
          if (reader.Read())
          {
            int isPrimaryKey = Convert.ToInt32(reader.GetValue(0), CultureInfo.InvariantCulture);

            propertyData.IsFlagged = isPrimaryKey != 0;
          }
        }
      }
    }

    return propertyData;
  }

  /// <summary>
  /// Doubles the single quotes of a value placed inside an SQL string literal
  /// </summary>
  /// <param name="value">A value</param>
  /// <returns>The value with each single quote doubled</returns>
  private static string EscapeStringLiteral(string value)
  {
    return value == null ? null : value.Replace("'", "''");
  }

  /// <summary>
  /// Writes a data table
  /// </summary>
  /// <param name="storageDataTable">A <see cref="StorageDataTable"/> object</param>
  [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
  private void WriteTable(StorageDataTable storageDataTable)
  {
    lock (DatabaseAccessLock)
    {
      SqlCeTransaction transaction = null;

      OpenDatabaseConnection();

      transaction = (Connection as SqlCeConnection).BeginTransaction();

      try
      {
        ExecuteCreateTableScript(storageDataTable);

        using (SqlCeCommand command = Connection.CreateCommand() as SqlCeCommand)
        {
          command.Transaction = transaction;

          command.CommandText = storageDataTable.DataTable.TableName;
          command.CommandType = CommandType.TableDirect;

          using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
          {
            SqlCeUpdatableRecord sqlCeUpdatableRecord = resultSet.CreateRecord();
            IEnumerable<string> storageColumnTypeNames = GetInsertColumnNames(sqlCeUpdatableRecord, storageDataTable.ColumnTypes, storageDataTable.DataTable.Columns);

            foreach (DataRow dataRow in storageDataTable.DataTable.Rows)
            {
              foreach (string columnName in storageColumnTypeNames)
              {
                int ordinal = sqlCeUpdatableRecord.GetOrdinal(columnName);
                sqlCeUpdatableRecord.SetValue(ordinal, dataRow[columnName]);
              }

              resultSet.Insert(sqlCeUpdatableRecord);
            }
          }
        }

        CreateIndexes(storageDataTable, transaction);

        transaction.Commit();
      }
      catch (SqlCeException exception)
      {
        RollbackTransaction(transaction, exception);
      }
      finally
      {
        if (transaction != null)
        {
          transaction.Dispose();
        }
      }

      RemoveTableInfo(storageDataTable.DataTable.TableName);
    }
  }

  /// <summary>
  /// Gets column names from a <see cref="SqlCeUpdatableRecord"/> object
  /// </summary>
  /// <param name="databaseRecord">A <see cref="SqlCeUpdatableRecord"/> object</param>
  /// <param name="storageColumnTypes">A collection of <see cref="IStorageColumnType"/> objects</param>
  /// <param name="columns">A collection of columns</param>
  /// <returns>A collection of column names</returns>
  private static IEnumerable<string> GetInsertColumnNames(IDataRecord databaseRecord, IEnumerable<IStorageColumnType> storageColumnTypes, DataColumnCollection columns)
  {
    string primaryKeyName = GetNonAutoIncrementColumnName(storageColumnTypes);

    var storageColumnTypeNames = new List<string>();

    int index = 0;

    while (index < databaseRecord.FieldCount)
    {
      string databaseRecordName = databaseRecord.GetName(index);

      if (primaryKeyName != databaseRecordName && !columns[databaseRecordName].AutoIncrement)
      {
        storageColumnTypeNames.Add(databaseRecordName);
      }
      index++;
    }

    return storageColumnTypeNames;
  }

  /// <summary>
  /// Creates indexes for the non primary key columns that have an index direction
  /// </summary>
  /// <param name="storageDataTable">A <see cref="StorageDataTable"/> parameter.</param>
  /// <param name="sqlCeTransaction">A <see cref="SqlCeTransaction"/> parameter.</param>
  private void CreateIndexes(StorageDataTable storageDataTable, SqlCeTransaction sqlCeTransaction)
  {
    if (storageDataTable.ColumnTypes == null)
    {
      return;
    }

    foreach (IStorageColumnType storageColumnType in storageDataTable.ColumnTypes)
    {
      if (storageColumnType.IsPrimaryKey ||
          storageColumnType.IndexDirection == IndexDirection.None)
      {
        continue;
      }

      CreateIndex(storageDataTable.DataTable.TableName, storageColumnType.Name, storageColumnType.IndexDirection, sqlCeTransaction);
    }
  }

  /// <summary>
  /// Gets the name of the first auto increment column from <see cref="IStorageColumnType"/> collection
  /// </summary>
  /// <param name="storageColumnTypes">A collection of <see cref="IStorageColumnType"/></param>
  /// <returns>An auto increment column name, or an empty string</returns>
  private static string GetNonAutoIncrementColumnName(IEnumerable<IStorageColumnType> storageColumnTypes)
  {
    string primaryKeyName = String.Empty;

    if (storageColumnTypes == null)
    {
      return primaryKeyName;
    }

    foreach (IStorageColumnType storageColumnType in storageColumnTypes)
    {
      if (storageColumnType.IsAutoIncrement)
      {
        primaryKeyName = storageColumnType.Name;
        break;
      }
    }

    return primaryKeyName;
  }
}
