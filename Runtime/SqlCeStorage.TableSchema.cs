using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Query;

/// <summary>
/// SQL Server CE database access module
/// </summary>
internal sealed partial class SqlCeStorage : CommonDatabaseBase, ILocallyHostedStorage, IEnqueuedStorageOperations, IDatabaseManagerLegacy, IStorageScheme, IStorageQuery
{
    #region Methods

    /// <summary>
    /// Gets the name of the data type from the given system type.
    /// </summary>
    /// <param name="type">The type to be converted into the corresponding SQL Server CE data type.</param>
    /// <returns>The appropriate SQL Server CE data type.</returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private static string GetSqlTypeName(Type type)
    {
        if (type == typeof(bool) || type == typeof(SqlBoolean))
        {
            return "bit";
        }

        if (type == typeof(byte) || type == typeof(SqlByte))
        {
            return "tinyint";
        }

        if (type == typeof(byte[]) || type == typeof(SqlBinary))
        {
            return "binary";
        }

        if (type == typeof(DateTime) || type == typeof(DateTime?) || type == typeof(SqlDateTime))
        {
            return "datetime";
        }

        if (type == typeof(decimal) || type == typeof(Decimal) || type == typeof(SqlDecimal))
        {
            return "decimal";
        }

        if (type == typeof(double) || type == typeof(Double) || type == typeof(SqlDouble))
        {
            return "float";
        }

        if (type == typeof(Guid) || type == typeof(SqlGuid))
        {
            return "uniqueidentifier";
        }

        if (type == typeof(short) || type == typeof(SqlInt16))
        {
            return "smallint";
        }

        if (type == typeof(ushort))
        {
            return "int";
        }

        if (type == typeof(int) || type == typeof(Int32) || type == typeof(SqlInt32))
        {
            return "int";
        }

        if (type == typeof(uint))
        {
            return "bigint";
        }

        if (type == typeof(long) || type == typeof(SqlInt64))
        {
            return "bigint";
        }

        if (type == typeof(ulong))
        {
            return "bigint";
        }

        if (type == typeof(SqlMoney))
        {
            return "money";
        }

        if (type == typeof(float) || type == typeof(Single) || type == typeof(SqlSingle))
        {
            return "real";
        }

        if (type == typeof(string) || type == typeof(String) || type == typeof(SqlString))
        {
            return "nvarchar";
        }

        if (type.BaseType == typeof(Enum))
        {
            return "int";
        }

        Log.Debug("Encountered unknown type " + type.FullName);
        throw new ArgumentOutOfRangeException("type");
    }

    /// <summary>
    /// Generates the SQL code to create a table for the given item.
    /// </summary>
    /// <param name="item">The item the SQL code should be generated for.</param>
    /// <returns>The appropriate SQL code for representing this item in SQL Server CE.</returns>
    private string BuildCreateTableScript(IStorableItem item)
    {
        var isFirstColumn = false;

        var builder = new StringBuilder("CREATE TABLE ");
        builder.Append(item.TableName);
        builder.Append(" (");
        isFirstColumn = true;
        AppendColumnDefinitions(item, builder, ref isFirstColumn, false);
        builder.Append(")");
        return builder.ToString();
    }

    /// <summary>
    /// Inspects the schema of a specific table and iterates through all child items of the current item.
    /// </summary>
    /// <param name="item">The item to be analyzed.</param>
    /// <param name="builder">The <see cref="StringBuilder"/> to use to accumulate the SQL Server CE code.</param>
    /// <param name="isFirstColumn">
    /// Determines whether or not the next column is the first column in the table's DDL script.
    /// It is cleared once the first column has been handled, so this parameter has to be handled by reference instead of by value.
    /// </param>
    /// <param name="isCollection">Determines whether or not the current item represents a collection.</param>
    /// <remarks>
    /// The actual definition of the columns is omitted from this method.
    /// This is done in <see cref="AppendColumnDefinition"/>.
    /// </remarks>
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "StorageCollectionPersistAttribute")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "IEnumerable")]
    private void AppendColumnDefinitions(IStorableItem item, StringBuilder builder, ref bool isFirstColumn, bool isCollection)
    {
        var itemType = item.GetType();
        var persistableProperties = GetPersistentPropertyInfos(itemType);
        foreach (var propertyInfo in persistableProperties)
        {
            if (propertyInfo.IsCollection)
            {
                // Just recurse
                var childItem = propertyInfo.PropertyInfo.GetValue(item, null);
                if (childItem == null)
                {
                    continue;
                }

                var childItemAsCollection = childItem as IEnumerable;
                if (childItemAsCollection == null)
                {
                    throw new ArgumentException(SqlServerDatabaseMessages.StorageCollectionPersistAttributeCanOnlyBeUsedInCombinationWithIEnumerableProperty);
                }

                foreach (var collectionEntry in childItemAsCollection)
                {
                    var childItemAsStorableItem = (IStorableItem)collectionEntry;
                    AppendColumnDefinitions(childItemAsStorableItem, builder, ref isFirstColumn, true);
                }
            }
            else
            {
                AppendColumnDefinition(item, builder, ref isFirstColumn, propertyInfo, isCollection);
            }
        }
    }

    /// <summary>
    /// Appends the definition of a single column.
    /// </summary>
    /// <param name="item">The item that corresponds to the property we want to create a column for.</param>
    /// <param name="builder">The <see cref="StringBuilder"/> to use to accumulate the SQL Server CE code.</param>
    /// <param name="isFirstColumn">
    /// Determines whether or not this is the first column in the table's DDL script.
    /// It is cleared once the first column has been handled, so this parameter has to be handled by reference instead of by value.
    /// </param>
    /// <param name="propertyInfo">The persistent property info object for the property we want to create a column for.</param>
    /// <param name="isCollection">Determines whether or not the item is a collection.</param>
    private static void AppendColumnDefinition(IStorableItem item, StringBuilder builder, ref bool isFirstColumn, PersistentPropertyInfo propertyInfo, bool isCollection)
    {
        var hasColumnName = false;
        var result = new StringBuilder();
        var propertyInfoPropertyInfo = propertyInfo.PropertyInfo;

        // Every column after the first one needs a comma separator
        if (!isFirstColumn)
        {
            result.Append(", ");
        }
        else
        {
            isFirstColumn = false;
        }

        var columnName = isCollection ? item.TableName : propertyInfoPropertyInfo.Name;

        if (!string.IsNullOrEmpty(columnName))
        {
            ValidateIdentifier(columnName);
            result.Append(columnName);
            hasColumnName = true;
        }

        result.Append(' ');

        var dataTypeName = string.Empty;

        // If a value is being persisted, not marked as such, we need to obtain the actual type of the value.
        if (propertyInfoPropertyInfo.PropertyType == typeof(object))
        {
            var actualValue = propertyInfoPropertyInfo.GetValue(item, null);
            if (actualValue != null)
            {
                dataTypeName = GetSqlTypeName(actualValue.GetType());
            }
        }
        else
        {
            dataTypeName = GetSqlTypeName(propertyInfoPropertyInfo.PropertyType);
        }

        if (!string.IsNullOrEmpty(dataTypeName))
        {
            result.Append(dataTypeName);
        }

        if (propertyInfo.IsPrimaryKey)
        {
            if (propertyInfo.IsAutoIncremented)
            {
                if (dataTypeName.Equals("nvarchar"))
                {
                    result.Append("(255)");
                }
                else
                {
                    result.Append("(128)");
                }
            }

            Log.Debug("Generating script for column.");

            result.Append(' ');
        }

        if (hasColumnName)
        {
            builder.Append(result);
        }
    }

    /// <summary>
    /// Gets the column definitions for a table in the current database.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <returns>A collection of column definitions.</returns>
    private IEnumerable<ColumnInfo> GetColumnInfos(string tableName)
    {
        return !EnsureTableLoaded(tableName) ? new List<ColumnInfo>() : GetTableInfo(tableName).ColumnInfos;
    }

    /// <summary>
    /// Gets the index names for a table in the current database.
    /// Function returns null if the table doesn't exist, index names otherwise.
    /// </summary>
    /// <param name="tableName">Name of the table.</param>
    /// <returns>A collection of index names.</returns>
    private List<string> GetIndexNames(string tableName)
    {
        return !EnsureTableLoaded(tableName) ? null : GetTableInfo(tableName).Indexes.Select(c => c.IndexName).ToList();
    }

    /// <summary>
    /// Gets the table information from cache, if it exists. Otherwise grabs the schema from database and caches it.
    /// </summary>
    /// <param name="tableName">Name of the table to get info for.</param>
    /// <returns>The <see cref="TableInfo"/> object.</returns>
    private TableInfo GetTableInfo(string tableName)
    {
        lock (DatabaseAccessLock)
        {
            if (tableCache.ContainsKey(tableName) == false || tableCache[tableName] == null)
            {
                LoadTableSchema(tableName);
            }

            return tableCache[tableName];
        }
    }   

    /// <summary>
    /// Registers an empty cache entry for the table if the table exists in the database.
    /// </summary>
    /// <param name="tableName">The name of the table whose cache entry should be registered.</param>
    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void EnsureTableCached(string tableName)
    {
        object queryResult = null;

        ValidateIdentifier(tableName);
        Monitor.Enter(DatabaseAccessLock);

        try
        {
            using (var command = CreateDbCommand())
            {
                // Load table schema information
                command.CommandText = string.Format(CultureInfo.InvariantCulture, SqlCeTableSchemaQueryTemplate, tableName);
                OpenDatabaseConnection();
                queryResult = TryExecuteScalar(command);
            }

            if (queryResult == null)
            {
                // Table does not exist in the current database
                return;
            }

            // Table exists in the current database; its schema is loaded on first access
            if (tableCache.ContainsKey(tableName))
            {
                tableCache[tableName] = null;
            }
            else
            {
                tableCache.Add(tableName, null);
            }
        }
        finally
        {
            Monitor.Exit(DatabaseAccessLock);
        }
    }

    /// <summary>
    /// Loads the schema of a table from the database and stores it in the table cache.
    /// </summary>
    /// <param name="tableName">The name of the table whose schema should be loaded.</param>
    private void LoadTableSchema(string tableName)
    {
        var tableInfo = new TableInfo(GetColumns(tableName));
        var indexEntries = QueryIndexes(tableName);

        // Insert index information into TableInfo structure
        foreach (var indexEntry in indexEntries)
        {
            var column = tableInfo.ColumnInfos.Single(c => indexEntry.ColumnName == c.ColumnName);
            column.IndexName = indexEntry.IndexName;
            column.IndexDirection = indexEntry.Direction;
        }

        bool isAutoIncremented;
        var primaryKeyColumn = LoadTableMetadata(tableName);

        // If there is no column defined as the primary key
        if (string.IsNullOrEmpty(primaryKeyColumn.ColumnName))
        {
            LogInfo(string.Format(CultureInfo.InvariantCulture, SqlServerDatabaseMessages.NoPrimaryKeyColumnFoundInTable0, tableName));
        }
        else
        {
            var foundPrimaryKeyColumn = tableInfo.ColumnInfos.Single(c => primaryKeyColumn.ColumnName == c.ColumnName);
            foundPrimaryKeyColumn.IsPrimaryKey = true;
            isAutoIncremented = primaryKeyColumn.IsFlagged;
            foundPrimaryKeyColumn.IsAutoIncrement = isAutoIncremented;
        }

        // When needed, add or update cache entry
        if (tableCache.ContainsKey(tableName))
        {
            tableCache[tableName] = tableInfo;
        }
        else
        {
            tableCache.Add(tableName, tableInfo);
        }
    }

    /// <summary>
    /// Queries the database for the index definitions of a given table.
    /// </summary>
    /// <param name="tableName">The name of the table whose indexes should be queried.</param>
    /// <returns>An enumeration of <see cref="IndexDefinition"/> objects.</returns>
    private IEnumerable<IndexDefinition> QueryIndexes(string tableName)
    {
        var getIndexesScriptAsString = string.Format(CultureInfo.InvariantCulture, SqlCeTableIndexesQueryTemplate, tableName);
        return Query<List<IndexDefinition>>(ReadIndexes, getIndexesScriptAsString);
    }
    #endregion
}
