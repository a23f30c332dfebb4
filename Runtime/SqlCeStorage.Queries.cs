using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Query;
using Peldevio.ApplicationFramework.Storage.Query;

/// <summary>
/// The table queries of the SQL CE storage (row counts, minimum and maximum, deletes, selects, table and index names) and its texts.
/// </summary>
internal sealed partial class SqlCeStorage
{
    private const string SqlCeTableSchemaQueryTemplate = "SELECT table_name FROM information_schema.tables WHERE table_name = N'{0}'";
    private const string SqlCeTableIndexesQueryTemplate = "SELECT INDEX_NAME, COLUMN_NAME, CASE WHEN COLLATION = 2 THEN 'TRUE' ELSE 'FALSE' END FROM INFORMATION_SCHEMA.INDEXES WHERE PRIMARY_KEY = 0 AND TABLE_NAME = N'{0}'";
    private const string AllIndicesQuery = "SELECT INDEX_NAME FROM INFORMATION_SCHEMA.INDEXES";

    #region Queries

    private IEnumerable<string> GetTableNames()
    {
        return Query<IEnumerable<string>>(CreateHelper.Create<string>, TableListQuery);
    }

    private IEnumerable<string> GetAllIndices()
    {
        return Query<IEnumerable<string>>(CreateHelper.Create<string>, AllIndicesQuery);
    }

    private bool Any(string tableName)
    {
        return Count(tableName, null) > 0;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private long Count(string tableName, WhereExpression whereExpression)
    {
        ValidateIdentifier(tableName);

        lock (DatabaseAccessLock)
        {
            OpenDatabaseConnection();
            using (DbCommand command = CreateDbCommand())
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "SELECT COUNT(*) FROM [{0}]", tableName) + GetWhereString(command, whereExpression);
                object count = TryExecuteScalar(command);
                return count == null || count == DBNull.Value ? 0 : Convert.ToInt64(count, CultureInfo.InvariantCulture);
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private T SelectMinOrMaxValue<T>(string tableName, string columnName, bool isMax, WhereExpression whereExpression)
    {
        ValidateIdentifier(tableName);
        ValidateIdentifier(columnName);

        lock (DatabaseAccessLock)
        {
            OpenDatabaseConnection();
            using (DbCommand command = CreateDbCommand())
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "SELECT {0}([{1}]) FROM [{2}]", isMax ? "MAX" : "MIN", columnName, tableName) + GetWhereString(command, whereExpression);
                object value = TryExecuteScalar(command);
                if (value == null || value == DBNull.Value)
                {
                    return default(T);
                }

                return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private TResult ExecuteSelectCommandInternal<TResult>(Func<IDataReader, TResult> executeQuery, string tableName, WhereExpression whereExpression, string[] columns, int top, IEnumerable<SortColumn> sortColumns)
    {
        ValidateIdentifier(tableName);

        OpenDatabaseConnection();
        using (var command = (SqlCeCommand)CreateDbCommand())
        {
            command.CommandText = GetSqlCeCreateProcedureStringWithoutStoredProcedureSupport(tableName, columns, whereExpression, top, sortColumns);
            SetWhereParameters(command, whereExpression);

            using (SqlCeDataReader reader = ExecuteReaderChecked(command))
            {
                return executeQuery(reader);
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void DeleteDatabaseRows(string tableName, WhereExpression whereExpression, int top, IEnumerable<SortColumn> sortColumns)
    {
        ValidateIdentifier(tableName);

        lock (DatabaseAccessLock)
        {
            if (!EnsureTableLoaded(tableName))
            {
                return;
            }

            OpenDatabaseConnection();
            using (DbCommand command = CreateDbCommand())
            {
                var builder = new StringBuilder();
                builder.AppendFormat(CultureInfo.InvariantCulture, "DELETE FROM [{0}]", tableName);

                // A top or sort restriction is applied through a sub-select of the primary keys; a top of 0 means no limit.
                ColumnInfo primaryKey = GetTableInfo(tableName).PrimaryKeyColumnInfo;
                if ((top != 0 || sortColumns != null) && primaryKey != null)
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, " WHERE [{0}] IN (", primaryKey.ColumnName);
                    builder.Append(GetSqlCeCreateProcedureStringWithoutStoredProcedureSupport(tableName, new[] { primaryKey.ColumnName }, whereExpression, top, sortColumns));
                    builder.Append(")");
                    SetWhereParameters(command, whereExpression);
                }
                else
                {
                    builder.Append(GetWhereString(command, whereExpression));
                }

                command.CommandText = builder.ToString();
                TryExecuteNonQuery(command);
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void ClearTable(string tableName)
    {
        ValidateIdentifier(tableName);

        lock (DatabaseAccessLock)
        {
            OpenDatabaseConnection();
            using (DbCommand command = CreateDbCommand())
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "DELETE FROM [{0}]", tableName);
                TryExecuteNonQuery(command);
            }
        }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void ClearTableAndResetPrimaryKey(string tableName)
    {
        lock (DatabaseAccessLock)
        {
            ClearTable(tableName);

            if (!EnsureTableLoaded(tableName))
            {
                return;
            }

            ColumnInfo primaryKey = GetTableInfo(tableName).PrimaryKeyColumnInfo;
            if (primaryKey == null || !primaryKey.IsAutoIncrement)
            {
                return;
            }

            using (DbCommand command = CreateDbCommand())
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "ALTER TABLE [{0}] ALTER COLUMN [{1}] IDENTITY (1, 1)", tableName, primaryKey.ColumnName);
                TryExecuteNonQuery(command);
            }
        }
    }

    private static string GetWhereString(DbCommand command, WhereExpression whereExpression)
    {
        if (whereExpression == null)
        {
            return string.Empty;
        }

        SetWhereParameters(command, whereExpression);
        return WhereExpressionSerializer.ToParameterizedWhereString(whereExpression);
    }

    private static void SetWhereParameters(DbCommand command, WhereExpression whereExpression)
    {
        if (whereExpression == null)
        {
            return;
        }

        WhereExpressionSerializer.SetParameters(whereExpression, (name, value) =>
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter;
        });
    }

    #endregion

    #region Texts

    private static class SqlStatements
    {
        public const string Semicolon = ";";
    }

    private static class SqlCeSqlStatements
    {
        public const string ExecuteWhere = "SELECT COUNT(*) FROM ({0}) AS Result";
    }

    /// <summary>
    /// The column checks of the select statements and indexes.
    /// </summary>
    private sealed class ColumnNameSelectors
    {
        public static readonly ColumnNameSelectors Instance = new ColumnNameSelectors();

        public static Func<string, bool> TokenPredicate;

        public static Func<SortColumn, bool> SortColumnPredicate;

        public bool IsIndexed(PersistentPropertyInfo propertyInfo)
        {
            return propertyInfo.Index != IndexDirection.None;
        }

        public bool ContainsToken(string columnName)
        {
            return columnName.Trim().Length == 0;
        }

        public bool SortColumnContainsToken(SortColumn sortColumn)
        {
            return string.IsNullOrEmpty(sortColumn.ColumnName) || sortColumn.ColumnName.Trim().Length == 0;
        }
    }

    private static class CommonStrings
    {
        public const string ArgumentNamePreserveFirstRows = "preserveFirstRows";
        public const string ArgumentNameProcedureName = "procedureName";
        public const string ArgumentNameSelectColumns = "selectColumns";
        public const string ExceptionCannotBootstrapAnEmptyDatabaseBecauseOneExistNow = "ExceptionCannotBootstrapAnEmptyDatabaseBecauseOneExistNow";
        public const string ExceptionInvalidQueryContainingEmptyStrings = "ExceptionInvalidQueryContainingEmptyStrings";
        public const string ExceptionInvalidQueryContainingNullsAsSelectColumns = "ExceptionInvalidQueryContainingNullsAsSelectColumns";
        public const string ExceptionInvalidSortExpressionContainingEmptyStrings = "ExceptionInvalidSortExpressionContainingEmptyStrings";
        public const string ExceptionProcedureNameOrNameCannotContainSemicolon = "ExceptionProcedureNameOrNameCannotContainSemicolon";
        public const string ExceptionWhileSetingParammeter = "ExceptionWhileSetingParammeter";
        public const string PreserveFirstRowsMustBe0OrHigher = "PreserveFirstRowsMustBe0OrHigher";
        public const string StoredProcedureNameNotSpecifiedAtAll = "StoredProcedureNameNotSpecifiedAtAll";
        public const string UnableToExecuteSql = "UnableToExecuteSql";
    }

    private static class SqlServerDatabaseMessages
    {
        public const string NoPrimaryKeyColumnFoundInTable0 = "NoPrimaryKeyColumnFoundInTable0";
        public const string StorageCollectionPersistAttributeCanOnlyBeUsedInCombinationWithIEnumerableProperty = "StorageCollectionPersistAttributeCanOnlyBeUsedInCombinationWithIEnumerableProperty";
    }

    private static class Strings
    {
        public const string DatabaseVersionIsOutdated = "DatabaseVersionIsOutdated";
        public const string ExceptionInAccess = "ExceptionInAccess";
        public const string ExceptionInConnection = "ExceptionInConnection";
        public const string LosingOfDataPossible = "LosingOfDataPossible";
        public const string OpeningOfConnectionToDbFailed = "OpeningOfConnectionToDbFailed";
        public const string SYSTEM_VERSION_NOT_SUPPORTED = "SYSTEM_VERSION_NOT_SUPPORTED";
    }

    private static class Resources
    {
        public const string CommandSelectPrimayKeyByPropertyName = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.INDEXES WHERE PRIMARY_KEY = 1 AND TABLE_NAME = N'";
        public const string CommandSelectIsPrimaryKeyByPropertyName = "SELECT AUTOINC_INCREMENT FROM INFORMATION_SCHEMA.COLUMNS WHERE AUTOINC_INCREMENT IS NOT NULL AND TABLE_NAME = N'";
        public const string CommandRequestOnlyOneRow = "' ORDER BY ORDINAL_POSITION OFFSET 0 ROWS FETCH NEXT 1 ROWS ONLY";
        public const string ErrorMssqlceExcute = "ErrorMssqlceExcute";
        public const string MssqlceVerificationFail = "MssqlceVerificationFail";
        public const string MssqlceVerificationSuccess = "MssqlceVerificationSuccess";
    }

    #endregion
}
