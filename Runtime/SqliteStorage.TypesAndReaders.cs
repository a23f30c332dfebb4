/*
 * Builds and runs single-value SQLite queries, converts between SQLite column type names, DbType
 * values and CLR types, and turns data reader rows into column and index descriptions. QueryScalar
 * splices validated names into SQL text, binds any filter values as parameters, and repairs common
 * cast mismatches after the query runs. ReadColumns depends on ResolveClrType, which chains
 * ParseDbType and ToClrType, and GetSqlTypeName maps CLR types back to type names.
 * ExecuteStatement drops the named table, and RunScript wraps it with connection cycling. The
 * methods that touch the connection do so under DatabaseAccessLock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

using Peldevio.ApplicationFramework.Storage.Common;
using Storage.Providers.CommonDatabase;
using Storage.Providers.CommonDatabase.Query;
using Peldevio.ApplicationFramework.Storage.Query;

/// <summary>
/// Storage provider for small databases running on SQLite.
/// </summary>
internal partial class SqliteStorage : CommonDatabaseBase, ILocallyHostedStorage
{
    /// <summary>
    /// Retrieves the value at a property entry in a table if the entry exists.
    /// </summary>
    /// <typeparam name="T">The type of the data being retrieved.</typeparam>
    /// <param name="collectionName">The name of the collection storing the property.</param>
    /// <param name="entryName">The name of the collection entry being retrieved.</param>
    /// <param name="columnNotName">
    /// True if the query should entail all collections not named <paramref name="entryName"/>; 
    /// otherwise, false.
    /// </param>
    /// <param name="condition">
    /// An optional filter to be applied to the query.
    /// </param>
    /// <returns>The value of the last matching entry, if any match the specification; otherwise, null.</returns>
    [SuppressMessage(
        "Microsoft.Performance", 
        "CA1800:DoNotCastUnnecessarily")]
    [SuppressMessage(
        "Microsoft.Security", 
        "CA2100:Review SQL queries for security vulnerabilities")]
    private T QueryScalar<T>(string collectionName, string entryName, bool columnNotName, WhereExpression condition = null)
    {
        // The collection and entry names are pasted straight into the SQL text, so they are
        // checked first; only values from the optional condition go through command parameters.
        ValidateSqlText(collectionName);
        ValidateIdentifier(entryName);
        var result = default(T);
        lock (this.DatabaseAccessLock)
        {
            // Declared outside the try so the InvalidCastException handler can look at what
            // ExecuteScalar returned.
            object value = null;
            try
            {
                using (var command = (SQLiteCommand)this.GetConnection(false).CreateCommand())
                {
                    // With columnNotName false, collection "Settings" and entry "Theme", the text
                    // built is SELECT Value FROM [Settings] WHERE Key="Theme", followed by any
                    // condition text.
                    var builder = new StringBuilder(
                        @"
SELECT Value FROM [");
                    builder.Append(collectionName);
                    builder.Append(columnNotName ? @"] EXCEPT SELECT Key, Value FROM [" : @"] WHERE Key=""");
                    builder.Append(entryName);
                    builder.Append(@"""");
                    if (condition != null)
                    {
                        // The condition text goes right after the closing quote, and SetParameters
                        // hands each value to AddWithValue so it is bound rather than inlined.
                        builder.Append(WhereExpressionSerializer.ToParameterizedWhereString(condition));
                        WhereExpressionSerializer.SetParameters(condition, command.Parameters.AddWithValue);
                    }

                    command.CommandText = builder.ToString();

                    OpenDatabaseConnection(false);
                    value = command.ExecuteScalar();
                    // A database NULL leaves result at default(T).
                    if (value != DBNull.Value)
                    {
                        // A direct unboxing cast needs the boxed type to match T exactly, so a
                        // boxed long read as int throws here and is handled below.
                        result = (T)value;
                    }

                    return result;
                }
            }
            catch (InvalidCastException)
            {
                // Widening case: a boxed int or long is converted to long, so a boxed int 5
                // requested as long? yields 5L.
                if ((value is long || value is int) && (typeof(T) == typeof(long) || typeof(T) == typeof(long?)))
                {
                    result = (T)(object)Convert.ToInt64(value, CultureInfo.InvariantCulture);
                }
                else if (value is long && typeof(T) == typeof(int))
                {
                    // Narrowing case: Convert.ToInt32 throws OverflowException for values outside
                    // the int range, such as 3000000000.
                    result = (T)(object)Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                else if (value is string && (typeof(T) == typeof(DateTime) || typeof(T) == typeof(DateTime?)))
                {
                    // Text is converted to DateTime only when the column named by entryName is
                    // declared INTEGER; if the column is not found or has another type, result
                    // stays default(T) and nothing is rethrown.
                    var columnInfo = Enumerable.FirstOrDefault(GetTableColumns(collectionName), x => x.ColumnName.Equals(entryName));
                    if (columnInfo != null && columnInfo.SqlColumnTypeName.Equals("INTEGER"))
                    {
                        result = (T)(object)Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // Any other type mismatch propagates to the caller unchanged.
                    throw;
                }
            }
            catch (SQLiteException)
            {
                // SQLite errors, for example a missing table, give default(T) instead of an
                // exception.
                result = default(T);
            }
        }

        // Reached only through a catch block, because the try block returns directly.
        return result;
    }

    [SuppressMessage(
        "Microsoft.Security", 
        "CA2100:Review SQL queries for security vulnerabilities")]
    private static DbDataAdapter CreateDataAdapter(string queryString, DbConnection connection)
    {
        // The `as` cast yields null when the connection is not an SQLiteConnection.
        return new SQLiteDataAdapter(queryString, connection as SQLiteConnection);
    }

    private static DbType ParseDbType(string typeName)
    {
        // Interligent si potrivire inexacta (e.g. sa accepte INTEGER(32) sau CHAR(256)).

        int index = typeName.IndexOf('(');
        // Everything from the first parenthesis to the end is removed; a name without one passes
        // through unchanged.
        if (index >= 0)
        {
            typeName = typeName.Remove(index, typeName.Length - index);
        }

        // Invariant upper-casing makes the lookup case-insensitive without depending on the
        // current culture, so "varchar" is looked up as "VARCHAR".
        typeName = typeName.ToUpper(CultureInfo.InvariantCulture);

        DbType result;
        // Names that are not keys of DbTypesByName raise ArgumentOutOfRangeException.
        if (!DbTypesByName.TryGetValue(typeName, out result))
        {
            throw new ArgumentOutOfRangeException(@"Unrecognized SQLite type name.");
        }

        return result;
    }

    private static Type ResolveClrType(string typeName)
    {
        return ToClrType(ParseDbType(typeName));
    }

    /// <summary>
    /// Converts a database column type to its corresponding .NET type.
    /// </summary>
    /// <param name="type">The identifier of the database type.</param>
    /// <returns>The corresponding .NET type.</returns>
    private static Type ToClrType(DbType type)
    {
        // The lookup uses the enum's integer value as an array index, so ClrTypes needs an element
        // at that position for every DbType passed in.
        return ClrTypes[(int)type];
    }

    /// <summary>
    /// Converts an SQLite <b>data reader</b> containing the results of a <b>data table information</b> query
    /// into a convenient representation as a collection of information objects,
    /// one for each table column, each containing data about a table column.
    /// </summary>
    /// <param name="dataReader">The data reader to be converted.</param>
    /// <returns>
    /// A container collection, the elements of which are table column information objects,
    /// each containing information about a table column.
    /// </returns>
    private static IEnumerable<ColumnInfo> ReadColumns(IDataReader dataReader)
    {
        var columns = new List<ColumnInfo>();
        while (dataReader.Read())
        {
            var column = new ColumnInfo();
            // Ordinals 1, 2, 3 and 5 are read as name, declared type, not-null flag and
            // primary-key flag; the other ordinals are ignored.
            column.ColumnName = dataReader.GetString(1);
            var typeName = dataReader.GetString(2);
            var notNull = dataReader.GetBoolean(3);
            var primaryKey = dataReader.GetBoolean(5);
            // The check compares the raw type text exactly and case-sensitively, so a primary key
            // declared "integer" or "INT(11)" is not marked auto-increment, although
            // ResolveClrType accepts both.
            bool autoIncrement = 
                primaryKey 
                && (typeName == @"INTEGER" || typeName == @"INT");

            // An unrecognized type name throws here and aborts the whole read.
            column.ColumnType = ResolveClrType(typeName);
            // The raw declared text is kept; QueryScalar compares it with "INTEGER" when deciding
            // on DateTime conversion.
            column.SqlColumnTypeName = typeName;
            column.NotNull = notNull;
            column.IsPrimaryKey = primaryKey;
            column.IsAutoIncrement = autoIncrement;

            columns.Add(column);
        }

        return columns;
    }

    private static IEnumerable<IndexDefinition> ReadIndexes(IDataReader dataReader)
    {
        var indexInfos = new List<IndexDefinition>();
        while (dataReader.Read())
        {
            // The `as` casts give null for database NULLs or non-string values, and such rows are
            // skipped.
            var name = dataReader[0] as string;
            var sql = dataReader[1] as string;

            if (name == null)
            {
                continue;
            }

            if (sql == null)
            {
                continue;
            }

            // The column text is the slice between the first ')' and the first '('; this needs the
            // first ')' to come before the first '(', otherwise Substring throws.
            var columnNamesStartIndex = sql.IndexOf(")", 0, StringComparison.OrdinalIgnoreCase) + 1;
            var columnNamesEndIndex = sql.IndexOf("(", 0, StringComparison.OrdinalIgnoreCase);
            var columns = sql.Substring(columnNamesStartIndex, columnNamesEndIndex - columnNamesStartIndex);
            // The remainder starts two characters past the first '(', and the collection name is
            // everything in it up to the next '('.
            var directionsStartIndex = sql.IndexOf("(", 0, StringComparison.OrdinalIgnoreCase) + 2;
            var subSql = sql.Substring(directionsStartIndex);
            var directionsEndIndex = subSql.IndexOf("(", 0, StringComparison.OrdinalIgnoreCase);
            var collectionName = subSql.Substring(0, directionsEndIndex);
            // This takes the four characters before the final one: for an ending " ASC)" it gives
            // " ASC", trimmed to "ASC"; for "DESC)" it gives "DESC". The text is then parsed
            // ignoring case.
            var directions = subSql.Substring(subSql.Length - 5, 4);
            var indexDirection = (IndexDirection)Enum.Parse(
                typeof(IndexDirection), 
                directions.TrimStart(), 
                true);
            indexInfos.Add(new IndexDefinition(name, collectionName, indexDirection, columns));
        }

        return indexInfos;
    }

    private IEnumerable<string> ReadStringList()
    {
        // Lists the names from sqlite_master rows whose type is "table", converting each reader
        // row to a string.
        return this.Query<IEnumerable<string>>(DataReaderToEnumerableConverter.Convert<string>, "SELECT name FROM sqlite_master WHERE type = \"table\"", false);
    }

    /// <summary>
    /// Opens the database connection and returns a data adapter bound to it.
    /// </summary>
    /// <returns>
    /// A data adapter bound to the open database connection.
    /// </returns>
    private DbDataAdapter OpenAdapter()
    {
        this.OpenDatabaseConnection(false);
        // The connection is opened before the adapter is created, and the adapter starts with
        // empty query text.
        return CreateDataAdapter(string.Empty, this.GetConnection(false));
    }

    [SuppressMessage(
        "Microsoft.Security", 
        "CA2100:Review SQL queries for security vulnerabilities")]
    private void ExecuteStatement(string exampleName)
    {
        // The name is placed inside square brackets as a table identifier, so it is validated
        // first.
        ValidateSqlText(exampleName);
        lock (this.DatabaseAccessLock)
        {
            using (DbCommand command = this.CreateCommandSafe())
            {
                try
                {
                    // For the name "Logs" this runs DROP TABLE [Logs].
                    command.CommandText = string.Format(CultureInfo.InvariantCulture, @"DROP TABLE [{0}]", exampleName);
                    command.ExecuteNonQuery();
                    // Only a successful statement clears the out-of-disk-space flag.
                    this.OutOfDiskSpace = false;
                }
                catch (SQLiteException exception)
                {
                    // SQLite failures are caught here and handed to HandleSqliteError together
                    // with the failing command.
                    this.HandleSqliteError(exception, command);
                }
            }

            // The size check runs after the command is disposed, whether or not the statement
            // failed, and still under the lock.
            this.CheckDatabaseSizeIfTimeout();
        }
    }

    /// <summary>
    /// Executes the statement for the given name and then cycles the database connection.
    /// </summary>
    /// <param name="exampleName">The name passed to the statement.</param>
    private void RunScript(string exampleName)
    {
        ValidateSqlText(exampleName);
        // ExecuteStatement takes the same lock again; a C# lock can be re-entered by the thread
        // that holds it, so this nesting does not block.
        lock (this.DatabaseAccessLock)
        {
            this.OpenDatabaseConnection(false);
            this.ExecuteStatement(exampleName);
            // The steps run in a fixed order: close through CloseConnection, open and close the
            // raw connection once, then reopen it through OpenDatabaseConnection, so the method
            // always ends with the connection open.
            this.CloseConnection(false, false);
            this.GetConnection(false).Open();
            this.GetConnection(false).Close();
            this.OpenDatabaseConnection(false);
        }
    }

    private bool CreateDatabaseIfMissing(bool isRecovery)
    {
        lock (this.DatabaseAccessLock)
        {
            // An existing database is left untouched and false is returned; true means a new file
            // was created here.
            if (this.DatabaseExists())
            {
                return false;
            }

            SQLiteConnection.CreateFile(this.FilePath);
            // The new file is verified right away, and the recovery flag is passed on.
            this.VerifyWithRetry(false, isRecovery);
            this.LogInfo(@"SQLite version: ");
            return true;
        }
    }

    private void OnStateChanged()
    {
        // Copying the delegate to a local keeps a concurrent unsubscribe between the null check
        // and the call from causing a null invocation.
        var handler = this.changeHandler;
        if (handler == null)
        {
            return;
        }

        handler(this, EventArgs.Empty);
    }

    [SuppressMessage(
        "Microsoft.Naming", 
        "CA2204:Literals should be spelled correctly", 
        MessageId = @"GetDBType")]
    [SuppressMessage(
        "Microsoft.Maintainability", 
        "CA1502:AvoidExcessiveComplexity")]
    private string GetSqlTypeName(Type type)
    {
        if (type == typeof(bool) || type == typeof(System.Data.SqlTypes.SqlBoolean))
        {
            return @"BOOL";
        }

        if (type == typeof(byte) || type == typeof(System.Data.SqlTypes.SqlByte))
        {
            return @"TINYINT";
        }

        if (type == typeof(byte[]) || type == typeof(System.Data.SqlTypes.SqlBinary))
        {
            return @"BLOB";
        }

        // DateTime? is the only nullable type mapped, so types such as int? fall through to the
        // exception at the end.
        if (type == typeof(DateTime) || type == typeof(DateTime?) || type == typeof(System.Data.SqlTypes.SqlDateTime))
        {
            return @"DATETIME";
        }

        if (type == typeof(decimal) || type == typeof(System.Data.SqlTypes.SqlDecimal))
        {
            return @"DECIMAL";
        }

        if (type == typeof(double) || type == typeof(System.Data.SqlTypes.SqlDouble))
        {
            return @"DOUBLE";
        }

        if (type == typeof(Guid) || type == typeof(System.Data.SqlTypes.SqlGuid))
        {
            return @"GUID";
        }

        if (type == typeof(short) || type == typeof(System.Data.SqlTypes.SqlInt16))
        {
            return @"SMALLINT";
        }

        // Unsigned types map to the next wider name: ushort to INT, and uint to INTEGER like long
        // and ulong.
        if (type == typeof(ushort))
        {
            return @"INT";
        }

        if (type == typeof(int) || type == typeof(System.Data.SqlTypes.SqlInt32))
        {
            return @"INT";
        }

        if (type == typeof(uint))
        {
            return @"INTEGER";
        }

        if (type == typeof(long) || type == typeof(System.Data.SqlTypes.SqlInt64))
        {
            return @"INTEGER";
        }

        if (type == typeof(ulong))
        {
            return @"INTEGER";
        }

        if (type == typeof(System.Data.SqlTypes.SqlMoney))
        {
            return @"MONEY";
        }

        if (type == typeof(float) || type == typeof(System.Data.SqlTypes.SqlSingle))
        {
            return @"FLOAT";
        }

        if (type == typeof(string) || type == typeof(System.Data.SqlTypes.SqlString))
        {
            return @"STRING";
        }

        // Every enum type has System.Enum as its direct base type, so enums are stored as INTEGER;
        // a nullable enum's base type is ValueType, so it is not caught here.
        if (type.BaseType == typeof(Enum))
        {
            return @"INTEGER";
        }

        // Unsupported types are logged with their full name before the exception is thrown.
        LogError(@"Unknown type: " + type.FullName);

        throw new ArgumentOutOfRangeException(@"Unsupported clr type.");
    }
}
