/*
 * Wraps SQL Server Compact access for the storage: it reads column and index metadata from query
 * results, copies a storable item's property values into an updatable result set, and runs
 * commands so that a SqlCeException is logged and turned into error events rather than escaping,
 * except for the reader, which rethrows. HandleSqlError is the shared funnel for failures: it logs
 * every error message and sets OutOfDiskSpace, which only a successful non-query clears. Opening
 * the connection assigns the connection string, bootstraps an empty database, shrinks the file
 * before opening until a shrink succeeds, makes up to two open attempts, and raises OnCreated only
 * once a newly created database is open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

using Peldevio.ApplicationFramework.Measurement;

internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage, IEnqueuedStorageOperations, IStorageQuery
{

    #region MethodsCreate Column Info collection from Non-Query Result

    /// <summary>
    /// Queries the column info.
    /// </summary>
    /// <returns>Column info collection</returns>
    private IEnumerable<ColumnInfo> GetColumns(string tableName)
    {
        // Single quotes in the table name are doubled so the name stays inside the N'' literal,
        // for example O'Brien becomes O''Brien; a null name is treated as an empty string.
        string query = string.Format(
            CultureInfo.InvariantCulture,
            @"SELECT COLUMN_NAME,DATA_TYPE,NUMERIC_SCALE, AUTOINC_INCREMENT, AUTOINC_NEXT, COLUMN_HASDEFAULT, COLUMN_FLAGS FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = N'{0}'",
            (tableName ?? string.Empty).Replace("'", "''"));

        // Query hands the data reader to ReadColumnInfos, which builds the whole list before
        // returning, so the caller gets a materialized collection.
        return this.Query(ReadColumnInfos, query);
    }

    /// <summary>
    /// Readers to I enumerable of columns info.
    /// </summary>
    /// <param name="reader">Reader.</param>
    /// <returns>I enumerable collection</returns>
    private static IEnumerable<ColumnInfo> ReadColumnInfos(IDataReader reader)
    {
        // These locals are declared once and overwritten on every row; nothing carries over
        // between rows except the list.
        string columnName;
        string sqlColumnTypeName;
        bool notNull;
        bool isAutoIncrement;
        List<ColumnInfo> columnInfoList = new List<ColumnInfo>();
        while (reader.Read())
        {
            columnName = reader.GetString(0);
            sqlColumnTypeName = reader.GetString(1);
            // A column counts as auto-increment when AUTOINC_NEXT, at ordinal 4 of the query, is
            // not null.
            isAutoIncrement = !reader.IsDBNull(4);
            // NotNull is true only when the value at ordinal 3 is exactly the string TRUE.
            notNull = reader.GetString(3) == "TRUE";
            // When NUMERIC_SCALE is present it is appended to the type name, so a type numeric
            // with scale 2 becomes numeric(2).
            if (!reader.IsDBNull(2))
            {
                sqlColumnTypeName = string.Format(CultureInfo.InvariantCulture, @"{0}({1})", sqlColumnTypeName, reader.GetInt32(2));
            }

            var columnInfo = new ColumnInfo
            {
                ColumnName = columnName,
                SqlColumnTypeName = sqlColumnTypeName,
                IsAutoIncrement = isAutoIncrement,
                NotNull = notNull
            };
            columnInfoList.Add(columnInfo);
        }

        // A table with no matching rows yields an empty list, not null.
        return columnInfoList;
    }

    /// <summary>
    /// Create Column Info collection from Index result
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>Column info collection</returns>
    private static List<IndexDefinition> ReadIndexes(IDataReader reader)
    {
        var indexInfoList = new List<IndexDefinition>();

        while (reader.Read())
        {
            // Reader columns are read by position as index name, column name and a descending
            // flag; only the exact text TRUE gives Descending, anything else, including DBNull,
            // which prints as an empty string, gives Ascending.
            var indexInfo = new IndexDefinition
            {
                IndexName = reader[0].ToString(),
                ColumnName = reader[1].ToString(),
                Direction = reader[2].ToString() == "TRUE" ? IndexDirection.Descending : IndexDirection.Ascending
            };
            indexInfoList.Add(indexInfo);
        }

        return indexInfoList;
    }

    #endregion Methods

    /// <summary>
    /// Sets the values from item to result set.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="resultSet">The result set.</param>
    /// <param name="unsafeExtendedColumnNames">if set to <c>true</c> [unsafe extended column names].</param>
    /// <param name="persistAll">if set to <c>true</c> [persist all].</param>
    private void PopulateResultSet(IStorableItem item, SqlCeResultSet resultSet, bool unsafeExtendedColumnNames, bool persistAll)
    {
        object propertyValue = null;

        // Properties come from the item's runtime type, so a derived item contributes its own
        // persistent properties.
        foreach (var persistentProperty in GetPersistentPropertyInfos(item.GetType()))
        {
            // Collection properties are not columns themselves; each element is written
            // recursively into the same result set row with extended column names, and a null
            // collection is skipped.
            if (persistentProperty.IsCollection)
            {
                var property = persistentProperty.PropertyInfo.GetValue(item, null) as System.Collections.IEnumerable;
                if (property != null)
                {
                    foreach (IStorableItem subItem in property)
                    {
                        PopulateResultSet(subItem, resultSet, true, persistAll);
                    }
                }

                continue;
            }

            // Primary key columns are left untouched unless persistAll is set, so normal updates
            // never overwrite a key.
            if (!persistAll && persistentProperty.IsPrimaryKey)
            {
                continue;
            }

            // With extended names the column is looked up by the item's TableName rather than by
            // the property name.
            int ordinal = resultSet.GetOrdinal(unsafeExtendedColumnNames ? item.TableName : persistentProperty.PropertyInfo.Name);

            // A negative ordinal means the result set has no such column, so the property is
            // ignored.
            if (ordinal < 0)
            {
                continue;
            }

            // A column is only written when its value actually changes; DBNull in the row and null
            // on the item count as equal, so unchanged columns stay unmodified.
            var curValue = resultSet.GetValue(ordinal);
            var newValue = persistentProperty.PropertyInfo.GetValue(item, null);
            var curIsEqualToNew = curValue.Equals(newValue);
            var curAndNewAreNull = curValue == DBNull.Value && newValue == null;
            if (curIsEqualToNew || curAndNewAreNull)
            {
                continue;
            }

            if (newValue != null)
            {
                propertyValue = newValue;
                if (ordinal < 0)
                {
                    continue;
                }

                resultSet.SetValue(ordinal, propertyValue);
            }
            else
            {
                // A null property value is stored as DBNull.Value.
                resultSet.SetValue(ordinal, DBNull.Value);
            }
        }
    }

    /// <summary>
    /// Fires the SQL error.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="transaction">The transaction.</param>
    private void RollbackTransaction(DbTransaction transaction, Exception exception)
    {
        // The original error is reported before rolling back; a SqlCeException thrown by the
        // rollback itself is only logged, while other exception types from Rollback propagate.
        HandleSqlError(exception);

        try
        {
            transaction.Rollback();
        }
        catch (SqlCeException e)
        {
            HandleSqlError(e);
        }
    }

    /// <summary>
    /// Fires the SQL error.
    /// </summary>
    /// <param name="exception">The exception.</param>
    private void HandleSqlError(Exception exception)
    {
        var sqlCeException = exception as SqlCeException;

        // Exceptions that are not SqlCeException are only logged by their message and raise no
        // event.
        if (sqlCeException == null)
        {
            LogError(exception.Message);
            return;
        }

        var errorCollection = sqlCeException.Errors;
        foreach (SqlCeError error in errorCollection)
        {
            LogError(error.Message);
        }

        // Native error 25037 raises the OutOfDiskSpace error event and sets the flag, which
        // remains set until a later non-query succeeds.
        if (sqlCeException.NativeError == 25037)
        {
            FireError(StorageErrorType.OutOfDiskSpace, null, StorageRequestAction.None);
            OutOfDiskSpace = true;
        }
    }

    /// <summary>
    /// Executes the SQL non query.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>Is operation successful</returns>
    private bool TryExecuteNonQuery(DbCommand command)
    {
        var returnValue = false;
        try
        {
            // Success clears OutOfDiskSpace; a SqlCeException makes the method return false, and
            // any other exception type propagates.
            command.ExecuteNonQuery();
            OutOfDiskSpace = false;
            returnValue = true;
        }
        catch (SqlCeException sqlCeException)
        {
            HandleSqlError((SqlCeException)sqlCeException);
        }

        return returnValue;
    }

    /// <summary>
    /// Executes the SQL reader.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>Sql Data Reader Datatype</returns>
    private SqlCeDataReader ExecuteReaderChecked(SqlCeCommand command)
    {
        try
        {
            // SingleResult tells the provider that only one result set is expected.
            return command.ExecuteReader(CommandBehavior.SingleResult);
        }
        catch (SqlCeException exception)
        {
            HandleSqlError(exception);
            var nativeError = exception.NativeError;
            // Native errors 0 and 25017 additionally fire a Retry event; every failure is still
            // rethrown as StorageReaderException wrapping the original, with the native error in
            // the message.
            if (nativeError == 0 || nativeError == 25017)
            {
                FireError(StorageErrorType.Exception, Strings.ExceptionInAccess, StorageRequestAction.Retry);
            }

            throw new StorageReaderException(@"ExecuteSqlReader: (" + @"NativeError="
            + exception.NativeError.ToString(CultureInfo.InvariantCulture), exception);
        }
    }

    /// <summary>
    /// Executes the SQL scalar.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>Scalar value of the statement</returns>
    private object TryExecuteScalar(DbCommand command)
    {
        try
        {
            // On a SqlCeException null is returned, which callers cannot tell apart from a query
            // whose scalar result is null.
            return command.ExecuteScalar();
        }
        catch (SqlCeException sqlCeException)
        {
            HandleSqlError(sqlCeException);
        }

        return null;
    }

    /// <summary>
    /// Gets the SQL command.
    /// </summary>
    /// <returns>SQL command</returns>
    private DbCommand CreateDbCommand()
    {
        try
        {
            return this.Connection.CreateCommand();
        }
        catch (SqlCeException sqlCeException)
        {
            // The error is passed to HandleSqlError only when error logging is enabled; the method
            // returns null in both cases.
            if (Log.IsErrorEnabled)
            {
                HandleSqlError(sqlCeException);
            }
        }

        return null;
    }

    #region Overrides

    /// <summary>
    /// Opens the database connection.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "ConnectionString")]
    protected override void OpenDatabaseConnection()
    {
        bool dbCreated = false;

        // An already open connection is returned as is, without reassigning the connection string
        // or bootstrapping.
        if ((Connection.State == ConnectionState.Open))
        {
            // Connection already open. Return.
            return;
        }

        this.Connection.ConnectionString = this.DatabaseConnectionString;

        #region Startwatch implementation

        StopWatchCF.Send("Open connection " + this.DatabaseConnectionString);

        #endregion

        // The bootstrap result is kept so OnCreated fires only after the connection has really
        // opened.
        dbCreated = BootstrapEmptyDatabase();

        // Two attempts at most: if attempt 0 fails with native error 25017 the loop runs attempt
        // 1, and a second failure breaks out because tries reaches numberOfRetries - 1; any native
        // error other than 0, 25017 or 25138 is rethrown at once.
        const byte numberOfRetries = 2;
        for (byte tries = 0; tries < numberOfRetries; tries++)
        {
            bool error = false;
            try
            {
                // isOpen is set only by a successful shrink, so a shrink is tried before every
                // open until one succeeds.
                if (this.isOpen == false)
                {
                    this.ShrinkDatabase();
                }

                this.Connection.Open();
                // The log file is removed only after Open has succeeded.
                DeleteTemporaryFile();
            }
            catch (SqlCeException exception)
            {
                error = true;
                HandleSqlError(exception);
                switch (exception.NativeError)
                {
                    case 0:
                    case 25017:
                        FireError(StorageErrorType.Exception, Strings.ExceptionInConnection, StorageRequestAction.Retry);
                        break;
                    case 25138:
                        FireError(StorageErrorType.Exception, Strings.ExceptionInConnection, StorageRequestAction.Abort);
                        break;
                    default:
                        throw;
                }
            }

            if (!error || tries >= numberOfRetries - 1)
            {
                break;
            }
        }
        
        // After both attempts fail, the state check turns the swallowed errors into a single
        // exception naming the file.
        if (this.Connection.State != ConnectionState.Open)
        {
            throw new Exception(string.Format(CultureInfo.InvariantCulture, "{0} " + Strings.OpeningOfConnectionToDbFailed, this.FileName));
        }
        
        if (dbCreated)
        {
            OnCreated();
        }
    }

    /// <summary>
    /// Upgrades this database instance to the current state of the schema. If the database version permits, all existing data will be retained.
    /// </summary>
    private void UpgradeDatabase()
    {
        Log.InfoFormat(Strings.DatabaseVersionIsOutdated, this.FileName);
        // The engine is disposed by the using block, releasing the file once the upgrade ends.
        using (var engine = new SqlCeEngine(this.DatabaseConnectionString))
        {
            engine.Upgrade();
        }
    }

    /// <summary>
    /// Databases the repair.
    /// </summary>
    /// <returns>Success of the operation</returns>
    private bool RepairDatabase()
    {
        Log.InfoFormat(Strings.LosingOfDataPossible, this.FileName);
        // The lock keeps other database access out while the connection is closed and the file is
        // repaired.
        lock (DatabaseAccessLock)
        {
            CloseConnection();
            try
            {
                using (var engine = new SqlCeEngine(this.DatabaseConnectionString))
                {
                    // RecoverAllPossibleRows keeps whatever rows can be read, so some data may be
                    // lost.
                    engine.Repair(this.DatabaseConnectionString, RepairOption.RecoverAllPossibleRows);
                }

                // A repair counts as failed when no indices can be read afterwards, and also when
                // a SqlCeException occurs.
                var indices = GetAllIndices();
                if (!indices.Any())
                {
                    return false;
                }
            }
            catch (SqlCeException sqlCeException)
            {
                HandleSqlError(sqlCeException);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Deletes transaction log.
    /// </summary>
    private void DeleteTemporaryFile()
    {
        #region SQL Server Compact 3.5 and .NET Compact Frameworks 2.1 and earlier versions

        // On any platform other than WinCE the method returns without touching files.
        if (Environment.OSVersion.Platform != PlatformID.WinCE)
        {
            // File deletion only works on WinCE
            return;
        }

        try
        {
            // The path is built from Name under \Program Files\, and an IOException while deleting
            // is only logged.
            var fileFullName = @"\Program Files\" + this.Name + "_log.sdf";
            if (File.Exists(fileFullName))
            {
                File.Delete(fileFullName);
            }
        }
        catch (IOException exception)
        {
            Log.Info(exception.Message);
        }

        #endregion
    }

    /// <summary>
    /// Shrinks underlying database file if necessary.
    /// </summary>
    private void ShrinkDatabase()
    {
        // With no database file there is nothing to shrink, and isOpen stays false, so the next
        // open tries again.
        if (!DatabaseExists())
        {
            return;
        }

        try
        {
            using (var engine = new SqlCeEngine(this.DatabaseConnectionString))
            {
                engine.Shrink();
                // isOpen is set only after Shrink returns without throwing, so a failed shrink is
                // retried on the next open.
                this.isOpen = true;
            }
        }
        catch (SqlCeException sqlCeException)
        {
            HandleSqlError(sqlCeException);
        }
    }
    #endregion Overrides
}
