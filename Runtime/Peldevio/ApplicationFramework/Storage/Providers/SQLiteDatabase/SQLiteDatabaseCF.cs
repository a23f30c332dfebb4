using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Query;
using Peldevio.ApplicationFramework.Storage.Query;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    /// <summary>
    /// Apart from the constructor, Dispose, Backup and the protected base overrides, every member
    /// is private or an explicit interface implementation. Callers therefore reach this class
    /// through the listed interfaces, and each interface member near the end of the class forwards
    /// to one private method that does the work.
    /// </summary>
    [PlatformFactory(typeof(SQLiteDatabaseCF), typeof(IStorage), null)]
    [PlatformFactoryUsage(TargetPlatform.WinCE, CpuArchitecture.All)]
    [CopyToOutput("SQLite.Interop.099.dll", false)]
    [CopyToOutput("System.Data.SQLite.dll", false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class SQLiteDatabaseCF : CommonDatabaseBase, ILocallyHostedStorage, IStorage, IEnqueuedStorageOperations, IStorageScheme, IStorageQuery, IDatabaseManagerLegacy
    {
        #region Constants

        /// <summary>
        /// Lists user tables for GetTableNames, sorted by name, skipping any whose name matches the
        /// LIKE pattern. In SQLite LIKE, % matches any run of characters and _ matches any single
        /// character.
        /// </summary>
        private const string InformationSchema = @"SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'PELDEVIO_SYS%' ORDER BY name";
        /// <summary>
        /// Used only by GetTableData, which fills a DataTable with every row and column of the
        /// named table.
        /// </summary>
        private const string SelectFrom = @"SELECT * FROM [{0}]";
        private const string IndexPrefix = @"Idx_";
        /// <summary>
        /// AddColumn may append " DEFAULT 0" after the type placeholder, so existing rows then read
        /// 0 instead of NULL for the new column.
        /// </summary>
        private const string AlterTable = @"ALTER TABLE [{0}] ADD COLUMN [{1}] {2}";
        /// <summary>
        /// Removes or renames a column by building [Table_New] from the new column definitions,
        /// copying the data, dropping the old table and renaming the new one. INSERT ... SELECT
        /// copies by position, so the new definitions and the old names in {2} must list the
        /// columns in the same order. {2} is joined with "], [" and the template adds the outer
        /// brackets. Indexes disappear with the dropped table, so the callers read them first and
        /// recreate them afterwards.
        /// </summary>
        private const string AlterTableThroughRecreation = @"CREATE TABLE [{0}_New] ({1}); INSERT INTO [{0}_New] SELECT [{2}] FROM [{0}]; DROP TABLE [{0}]; ALTER TABLE [{0}_New] RENAME TO [{0}];";
        /// <summary>
        /// The table name is written into a quoted string literal, so callers pass it through
        /// EscapeStringLiteral first.
        /// </summary>
        private const string GetTable = @"SELECT name FROM sqlite_master WHERE type='table' AND name='{0}'";
        /// <summary>
        /// Placeholders are index name, table, column and the IndexDirection value.
        /// CreateIndicesFromReader parses this exact layout back from sqlite_master, so the two
        /// must change together.
        /// </summary>
        private const string CreateIndex = @"CREATE INDEX [{0}] ON [{1}]([{2}] {3})";
        /// <summary>
        /// SQLite stores the creating SQL text of each index in the sql column.
        /// CreateIndicesFromReader skips rows where that text is NULL, which is the case for
        /// indexes SQLite creates by itself.
        /// </summary>
        private const string GetIndexInfo = @"SELECT tbl_name, sql FROM sqlite_master WHERE type = 'index' AND tbl_name = '{0}'";
        private const string DropTable = @"DROP TABLE [{0}]";
        private const string InsertInto = @"INSERT INTO [{0}]";
        /// <summary>
        /// ClearTable uses this statement with no WHERE clause, so it removes every row but keeps
        /// the table and its indexes.
        /// </summary>
        private const string DeleteFrom = @"DELETE FROM [{0}]";

        // PRAGMA
        private const string IncrementalVacuumString = "PRAGMA incremental_vacuum";
        /// <summary>
        /// FreelistCount and PageCount are read by IncrementalVacuum and
        /// DoesDatabaseHaveManyFreePages to decide whether free pages are worth reclaiming.
        /// </summary>
        private const string FreelistCount = "PRAGMA freelist_count";
        private const string PageCount = "PRAGMA Page_count";
        /// <summary>
        /// Applied by CreateTempStoreDirectory on WinCE only, with the per-database directory from
        /// TempStoreDirectory.
        /// </summary>
        private const string TempStorage = "PRAGMA temp_store_directory = '{0}'";

        /// <summary>
        /// Prefix for named parameters: bulk inserts name each parameter "@" plus the column name,
        /// and ParameterizedName builds names the same way.
        /// </summary>
        private const char ParamPrefix = '@';
        /// <summary>
        /// Threshold ratio of free pages to total pages used by DoesDatabaseHaveManyFreePages.
        /// </summary>
        private const float FragmentedFactor = 0.1f;

        #endregion

        #region Fields

        /// <summary>
        /// Generated SQL text cached by key: table name plus "Insert", table name plus "Delete", or
        /// table, type name, "Upsert" and both flags. Within this class entries are only added and
        /// read, never removed. Every writer reaches it from a path that holds DatabaseAccessLock.
        /// </summary>
        private readonly Dictionary<string, string> m_SqlCommandTextLookup = new Dictionary<string, string>();

        /// <summary>
        /// Per-table schema cache with three states. A missing key means unknown, so the database
        /// must be asked. A key with null means the table exists but its schema is not loaded. A
        /// TableInfo value is the loaded schema. TableExists looks only at key presence, and
        /// CloseDatabaseConnection clears the whole dictionary.
        /// </summary>
        private readonly Dictionary<string, TableInfo> m_TableCache;
        private bool m_IsWal;

        #endregion

        #region Constructors

        /// <summary>
        /// Only fixes names and paths. The SQLiteConnection created here stays closed, and no file
        /// is created or touched until OpenDatabaseConnection runs. Table names in the cache
        /// compare case-insensitively, matching how SQLite treats identifiers.
        /// </summary>
        public SQLiteDatabaseCF(string name, bool backupAtStartup, int maxSize, bool checkMaxSize, string rootDirectory = null)
            : base(name, FileExtension, backupAtStartup, maxSize, checkMaxSize, rootDirectory)
        {
            BakFileExtension = "db-bak";
            AdditionalDatabaseFileExtensions = SQLiteDatabaseConstantsCF.AdditionalDatabaseFileExtensions;

            m_TableCache = new Dictionary<string, TableInfo>(StringComparer.CurrentCultureIgnoreCase);

            Connection = new SQLiteConnection();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Passed to the base constructor and returned by ILocallyHostedStorage.FileExtension, so
        /// the database file is named with a ".db" suffix.
        /// </summary>
        private static string FileExtension
        {
            get { return "db"; }
        }

        /// <summary>
        /// Wraps the base class's EscapedFilePath in single quotes, for example data
        /// source='\Storage\Main.db'. Both OpenDatabase and the raw reopen in RenameTable,
        /// RemoveTable and ClearTableAndResetConnection use it.
        /// </summary>
        private string ConnectionString
        {
            get { return string.Format(CultureInfo.InvariantCulture, "data source='{0}'", EscapedFilePath); }
        }

        #endregion

        /// <summary>
        /// Does nothing while DatabaseAccessLock is null. Otherwise it closes and replaces the
        /// connection under the lock through CloseDatabaseConnection, which also empties
        /// m_TableCache.
        /// </summary>
        protected override void CloseConnection()
        {
            if (DatabaseAccessLock == null)
            {
                return;
            }

            lock (DatabaseAccessLock)
            {
                CloseDatabaseConnection();
            }
        }

        /// <summary>
        /// The base disposal runs first. The WinCE temp store directory is removed afterwards, and
        /// on other platforms DeleteTempStoreDirectory returns at once.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DeleteTempStoreDirectory();
        }

        #region table modifications

        /// <summary>
        /// A null or empty name gives an empty list without touching the database. A table that
        /// does not exist also gives an empty list, because GetColumnInfos returns an empty
        /// collection for it.
        /// </summary>
        private List<string> GetColumnNames(string tableName)
        {
            return string.IsNullOrEmpty(tableName) ? new List<string>(0) : GetColumnInfos(tableName).Select(columnInfo => columnInfo.ColumnName).ToList();
        }

        /// <summary>
        /// Returns the first column flagged as primary key in the cached schema, or an empty string
        /// when the table has none or does not exist.
        /// </summary>
        private string GetPrimaryKeyColumnName(string tableName)
        {
            foreach (var ci in GetColumnInfos(tableName).Where(columnInfo => columnInfo.IsPrimaryKey))
            {
                return ci.ColumnName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Does nothing if the table is missing or the column already exists. DataTypeMapping runs
        /// before the transaction opens, so an unmapped type throws ArgumentOutOfRangeException
        /// with nothing changed. Example: table Person, column Age, typeof(int), default on gives
        /// ALTER TABLE [Person] ADD COLUMN [Age] int DEFAULT 0. An SQLite error in the statement is
        /// logged by ExecuteNonQuery rather than thrown, and the commit still runs.
        /// </summary>
        private void AddColumn(string tableName, string columnName, Type dataType, bool useDefaultValue)
        {

            lock (DatabaseAccessLock)
            {
                if (!TableExists(tableName) || ColumnExists(tableName, columnName))
                {
                    return;
                }

                var typeString = DataTypeMapping(dataType);

                OpenDatabaseConnection();
                using (var transaction = Connection.BeginTransaction())
                {
                    using (var command = CreateCommand())
                    {
                        command.CommandText = string.Format(CultureInfo.InvariantCulture,
                            AlterTable + (useDefaultValue ? " DEFAULT 0" : ""), tableName, columnName, typeString);
                        command.Transaction = transaction;
                        ExecuteNonQuery(command);
                    }

                    transaction.Commit();
                }

                InvalidateTableInfoCache(tableName);
            }
        }

        /// <summary>
        /// Rebuilds the table without the column using AlterTableThroughRecreation, then recreates
        /// the surviving indexes. Errors are logged and rolled back through
        /// HandleTransactionException and are not rethrown, so the caller cannot tell a failed
        /// removal from a successful one.
        /// </summary>
        private void RemoveColumn(string tableName, string columnName)
        {
            lock (DatabaseAccessLock)
            {
                if (!TableExists(tableName) || !ColumnExists(tableName, columnName))
                {
                    return;
                }

                // The Where is lazy, but its source collection is taken from the cached TableInfo
                // now, so clearing m_TableCache in CloseConnection below does not empty it. The
                // name match is case-sensitive.
                var remainingColumns = GetColumnInfos(tableName).Where(ci => !ci.ColumnName.Equals(columnName));

                // Need to close the connection, and reconnect to be able do the alter commands below
                CloseConnection();

                // CloseConnection replaced the connection object and emptied m_TableCache, so this
                // reopen runs the full OpenDatabase setup again before the transaction starts.
                OpenDatabaseConnection();
                using (var transaction = Connection.BeginTransaction())
                {
                    try
                    {
                        // Indexes must be read before the rebuild, because dropping the old table
                        // deletes them. Any index on the removed column is left out, since its
                        // column no longer exists.
                        var indices = ReadIndicesForTableFromDatabase(tableName);

                        indices = indices.Where(ic => !ic.ColumnName.Equals(columnName)); // Remove affected indices

                        // Alter table
                        using (var command = CreateCommand())
                        {
                            // The definitions and the copied names both come from remaining
                            // columns in their table order, so every surviving column lines up by
                            // position in the INSERT ... SELECT.
                            command.CommandText = GetAlterTableCommandText(tableName, remainingColumns.Select(ci => ci.ColumnName).ToArray(), remainingColumns);

                            command.Transaction = transaction;
                            ExecuteNonQuery(command);
                        }

                        // The schema is invalidated only after the commit. The indexes are then
                        // created outside the transaction, one statement each, through
                        // CreateIndices.
                        transaction.Commit();

                        InvalidateTableInfoCache(tableName);

                        // Update the table info cache with remaining indices
                        CreateIndices(indices);
                    }
                    catch (StorageException e)
                    {
                        // HandleTransactionException logs the error, sets OutOfDiskSpace when the
                        // disk is full, and rolls back. It logs a failed rollback too and never
                        // rethrows.
                        HandleTransactionException(transaction, e);
                    }
                    catch (SQLiteException e)
                    {
                        HandleTransactionException(transaction, e);
                    }
                }
            }
        }

        /// <summary>
        /// Serves both IStorageScheme.RenameColumn, where dataType is null and the SQL type is
        /// kept, and ChangeColumnDataType, where both names are equal. The existence checks run
        /// before the lock is taken. The edited ColumnInfo is the object held in the cached
        /// TableInfo, and CloseConnection discards that cache before the rebuild.
        /// </summary>
        private void RenameColumnAndChangeDataType(string tableName, string oldColumnName, string newColumnName, Type dataType = null)
        {
            if (!TableExists(tableName) || !ColumnExists(tableName, oldColumnName))
            {
                return;
            }

            // Only the new name is checked for ']'; the old name is already known to exist in the
            // table.
            VerifyIdentifier(newColumnName, "newColumnName");

            lock (DatabaseAccessLock)
            {
                var existingColumns = GetColumnInfos(tableName);
                var oldColumnNames = existingColumns.Select(ci => ci.ColumnName).ToList();

                // First cannot fail here because ColumnExists succeeded above with the same
                // case-sensitive comparison.
                var altColumn = existingColumns.First(ci => ci.ColumnName.Equals(oldColumnName));
                var typeString = dataType == null ? altColumn.SqlColumnTypeName : DataTypeMapping(dataType);
                altColumn.ColumnName = newColumnName; // New column name
                // The static string overload strips any parenthesised size, uppercases and looks
                // the name up. For example, "nvarchar(255)" becomes "NVARCHAR", then
                // DbType.String, then string. An unknown SQL type name throws
                // ArgumentOutOfRangeException.
                altColumn.ColumnType = DataTypeMapping(typeString);
                altColumn.SqlColumnTypeName = typeString; // New data type

                // Need to close the connection, and reconnect to be able do the alter commands below
                CloseConnection();

                OpenDatabaseConnection();
                using (var transaction = Connection.BeginTransaction())
                {
                    try
                    {
                        var indices = ReadIndicesForTableFromDatabase(tableName);

                        // Indexes on the old column are pointed at the new column name. Their
                        // IndexName stays as read from sqlite_master, so the recreated index keeps
                        // its old name.
                        indices.Where(ic => ic.ColumnName.Equals(oldColumnName)).ToList().ForEach(ic => ic.ColumnName = newColumnName); // Set new column name for affected indices

                        // Alter table
                        using (var command = CreateCommand())
                        {
                            // The old names come from the list taken before the edit and the
                            // definitions from the edited infos, both in table order. Example:
                            // Person(Id INTEGER PRIMARY KEY, Name nvarchar(255)), renaming Name to
                            // Title, gives CREATE TABLE [Person_New] ([Id] INTEGER PRIMARY KEY,
                            // [Title] nvarchar(255)); INSERT INTO [Person_New] SELECT [Id], [Name]
                            // FROM [Person]; and then the drop and rename.
                            command.CommandText = GetAlterTableCommandText(tableName, oldColumnNames.ToArray(), existingColumns);
                            command.Transaction = transaction;
                            ExecuteNonQuery(command);
                        }

                        transaction.Commit();

                        InvalidateTableInfoCache(tableName);

                        // Update the table info cache with new indices
                        CreateIndices(indices);
                    }
                    catch (StorageException e)
                    {
                        HandleTransactionException(transaction, e);
                    }
                    catch (SQLiteException e)
                    {
                        HandleTransactionException(transaction, e);
                    }
                }
            }

        }

        /// <summary>
        /// Each new column is written with only its name, its declared SQL type, NOT NULL and
        /// PRIMARY KEY. Example: columns A int NOT NULL and B nvarchar(255) give the definitions
        /// "[A] int NOT NULL, [B] nvarchar(255)", and the old names give "A], [B", which the
        /// template turns into [A], [B].
        /// </summary>
        private static string GetAlterTableCommandText(string tableName, string[] oldColumnNames, IEnumerable<ColumnInfo> newColumns)
        {
            var newColumnNames = string.Join(", ",
                newColumns.Select(ci => "[" + ci.ColumnName + "] " + ci.SqlColumnTypeName + (ci.NotNull ? " NOT NULL" : null) + (ci.IsPrimaryKey ? " PRIMARY KEY" : null)).ToArray()
                );
            var oldColumns = string.Join("], [", oldColumnNames);
            return string.Format(CultureInfo.InvariantCulture, AlterTableThroughRecreation, tableName, newColumnNames, oldColumns);
        }

        /// <summary>
        /// A missing table counts as a match, because nothing contradicts the type. A missing
        /// column counts as a mismatch. Otherwise the result comes from CompareTypes on the cached
        /// ColumnInfo.
        /// </summary>
        private bool IsColumnDataType(string tableName, string columnName, Type dataType)
        {
            if (!TableExists(tableName))
            {
                return true;
            }

            VerifyColumnName(columnName);

            var columnNames = GetColumnNames(tableName);
            if (!columnNames.Contains(columnName))
            {
                return false;
            }

            // This code is a bit of an optimization, since creation of the prepared statement in
            // reader below is quite expensive
            var columnInfos = GetColumnInfos(tableName);
            foreach (var columnInfo in columnInfos)
            {
                if (columnInfo.ColumnName == columnName)
                {
                    return CompareTypes(dataType, columnInfo);
                }
            }
            return false;
        }

        /// <summary>
        /// A primary key declared exactly "INTEGER" matches only long. Any other column matches
        /// when its declared type string equals DataTypeMapping's output exactly and
        /// case-sensitively. Example: a column declared "int" matches both int and ushort, because
        /// both map to "int", but a column declared "INT" matches neither.
        /// </summary>
        private bool CompareTypes(Type dataType, ColumnInfo columnInfo)
        {
            if (columnInfo.IsPrimaryKey && columnInfo.SqlColumnTypeName.Equals("INTEGER"))
            {
                // Special case for long: need to return true
                return dataType == typeof(long);
            }

            return columnInfo.SqlColumnTypeName == DataTypeMapping(dataType);
        }

        /// <summary>
        /// A null item or an empty table name is ignored. The steps run in this order: create the
        /// table, create the attribute-declared indexes, then load the schema into the cache, so a
        /// following TableExists or GetTableInfo needs no query. A CREATE that fails, for example
        /// because the table already exists, is logged, not thrown.
        /// </summary>
        private void CreateTable(IStorableItem storableItem)
        {
            lock (DatabaseAccessLock)
            {
                if (storableItem == null || string.IsNullOrEmpty(storableItem.TableName))
                {
                    return;
                }

                OpenDatabaseConnection();
                using (var command = CreateCommand())
                {
                    command.CommandText = GetCreateTableCommandString(storableItem);
                    ExecuteNonQuery(command);
                }

                CreateIndices(storableItem);

                UpdateTableInfoCache(storableItem.TableName);
            }
        }

        /// <summary>
        /// Each persistent property whose Index is not None becomes an Index named by the default
        /// pattern, for example Idx_Person_Name for property Name of table Person.
        /// </summary>
        private void CreateIndices(IStorableItem storableItem)
        {
            var indices =
                from propertyInfo in GetPersistentPropertyInfos(storableItem.GetType())
                where propertyInfo.Index != IndexDirection.None
                select new Index(storableItem.TableName, propertyInfo.PropertyInfo.Name, propertyInfo.Index);

            CreateIndices(indices);
        }

        /// <summary>
        /// Each index is created by its own statement outside any transaction. A failing CREATE
        /// INDEX is logged by ExecuteNonQuery and the loop goes on with the next one. A ']' in a
        /// table or column name throws before that index's statement runs.
        /// </summary>
        private void CreateIndices(IEnumerable<Index> indices)
        {
            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();

                foreach (var index in indices)
                {
                    VerifyTableName(index.TableName);
                    VerifyColumnName(index.ColumnName);

                    using (var command = CreateCommand())
                    {
                        command.CommandText = string.Format(CultureInfo.InvariantCulture, CreateIndex, index.IndexName, index.TableName, index.ColumnName, index.IndexDirection);
                        ExecuteNonQuery(command);
                    }
                }
            }
        }

        private bool RenameTable(string oldTableName, string newTableName)
        {
            VerifyIdentifier(oldTableName, "oldTableName");
            VerifyIdentifier(newTableName, "newTableName");

            lock (DatabaseAccessLock)
            {
                var success = false;
                if (TableExists(oldTableName) && !TableExists(newTableName))
                {
                    try
                    {
                        CloseConnection();
                        Connection.ConnectionString = ConnectionString;
                        Connection.Open();

                        using (var cmd = CreateCommand())
                        {
                            cmd.CommandText = string.Format(CultureInfo.InvariantCulture,
                                                            @"ALTER TABLE [{0}] RENAME TO [{1}]", oldTableName,
                                                            newTableName);
                            cmd.ExecuteNonQuery();
                        }

                        Connection.Close();
                        OpenDatabaseConnection();

                        // The old key is removed so that name is asked about again later, and the
                        // new table's schema is loaded at once.
                        RemoveTableFromCache(oldTableName);
                        UpdateTableInfoCache(newTableName);

                        success = true;

                        // Each successful write clears OutOfDiskSpace, and HandleSqlErrors sets it
                        // again when SQLite reports SQLiteErrorCode.Full.
                        OutOfDiskSpace = false;
                    }
                    catch (SQLiteException ex)
                    {
                        HandleSqlErrors(ex);
                    }
                }

                return success;
            }
        }

        /// <summary>
        /// The name is checked for ']' before the empty test; VerifyIdentifier lets null through.
        /// The DROP runs on a plainly opened connection, which is then left closed, and the next
        /// operation reopens it through OpenDatabaseConnection. The cache entry is removed whether
        /// or not the drop succeeded, so the next TableExists queries sqlite_master again.
        /// </summary>
        private void RemoveTable(string tableName)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                if (string.IsNullOrEmpty(tableName))
                {
                    return;
                }

                var tablename = tableName;
                if (TableExists(tablename))
                {
                    try
                    {
                        CloseConnection();

                        Connection.ConnectionString = ConnectionString;
                        Connection.Open();

                        using (var cmd = CreateCommand())
                        {
                            cmd.CommandText = string.Format(CultureInfo.InvariantCulture, DropTable, tablename);
                            cmd.ExecuteNonQuery();
                        }

                        Connection.Close();
                        OutOfDiskSpace = false;
                    }
                    catch (SQLiteException ex)
                    {
                        HandleSqlErrors(ex);
                    }

                    RemoveTableFromCache(tableName);
                }
            }
        }

        /// <summary>
        /// A missing key or a null entry triggers an sqlite_master query. The answer depends only
        /// on whether the key is present afterwards. A table known to exist but not yet loaded
        /// therefore costs one query on every call until GetTableInfo loads its schema.
        /// </summary>
        private bool TableExists(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return false;
            }

            lock (DatabaseAccessLock)
            {
                // Table might have been created on disk by other instances of SQLiteDatabaseManage
                if (!m_TableCache.ContainsKey(tableName) || m_TableCache[tableName] == null)
                {
                    UpdateTableExistsCache(tableName);
                }

                return m_TableCache.ContainsKey(tableName);
            }
        }

        #endregion

        #region IStorableItem to/from database

        /// <summary>
        /// An existing table is auto-corrected: missing columns are added, and true is returned
        /// whatever the outcome. A missing table is created, and the result is whether it exists
        /// afterwards.
        /// </summary>
        private bool EnsureTableExists(IStorableItem storableItem)
        {
            if (TableExists(storableItem.TableName))
            {
                StorableItemMatchTableRecursive(storableItem, null, true);
                return true;
            }

            CreateTable(storableItem);
            return TableExists(storableItem.TableName);
        }

        /// <summary>
        /// The table must exist, its column count must equal the helper's persistent property
        /// count, and every column checked must have the expected type. Nothing is changed, because
        /// autoCorrect is false.
        /// </summary>
        private bool HasMatchingTable(IStorableItem storableItem)
        {
            if (TableExists(storableItem.TableName))
            {
                var columnNames = GetColumnNames(storableItem.TableName);
                var persistentPropertyCount = PersistentPropertyInfoHelper.GetPersistentPropertyCount(storableItem);
                if (columnNames.Count != persistentPropertyCount)
                {
                    return false;
                }

                return StorableItemMatchTableRecursive(storableItem, null, false);
            }

            return false;
        }

        // Returns true/false if storableItem properties and types matches database table
        // If autoCorrect is true: the function will add columns if missing
        // (it fails if a table column exists, but with another data type)

        private bool StorableItemMatchTableRecursive(IStorableItem storableItem, string parentTableName, bool autoCorrect)
        {
            // Items inside a collection property are stored as columns of the parent's table, not
            // as their own table. For a child, the column name is the child's TableName and the
            // type is taken from the runtime value of its property. Example: an Order whose
            // collection holds a child with TableName "Width" is matched against column Width of
            // the Order table.
            var isMemberTable = !string.IsNullOrEmpty(parentTableName);

            foreach (var persistentPropertyInfo in GetPersistentPropertyInfos(storableItem.GetType()))
            {
                // Colums referring to a collections
                if (persistentPropertyInfo.IsCollection)
                {
                    var property = persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null) as IEnumerable;
                    if (property != null)
                    {
                        foreach (IStorableItem propertyValue in property)
                        {
                            // When autoCorrect is on, a child's result does not stop the loop.
                            // Auto-correct mode never produces false, so EnsureTableExists gets
                            // true in every case.
                            if (!StorableItemMatchTableRecursive(propertyValue, storableItem.TableName, autoCorrect) && !autoCorrect)
                            {
                                return false;
                            }
                        }
                    }
                }
                else // Normal columns
                {
                    var table = storableItem.TableName;
                    var column = persistentPropertyInfo.PropertyInfo.Name;
                    var dataType = persistentPropertyInfo.PropertyInfo.PropertyType;

                    if (isMemberTable)
                    {
                        table = parentTableName;
                        column = storableItem.TableName;
                        var value = persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null);
                        if (value != null)
                        {
                            dataType = value.GetType();
                        }
                        else if (autoCorrect) // Null value.
                        {
                            dataType = DBNull.Value.GetType();
                        }
                        else
                        {
                            return true; // Wait not autoCorrecting, then we only need to know if the table exists
                        }
                    }

                    // Automatically add column if missing, and auto correct is on
                    if (autoCorrect)
                    {
                        // AddColumn is called without a default value, so existing rows get NULL
                        // in the new column.
                        if (!ColumnExists(table, column))
                        {
                            AddColumn(table, column, dataType, false);
                        }
                    }
                    else if (!IsColumnDataType(table, column, dataType))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// All items go in one transaction. Each group of items with the same table and type shares
        /// one command whose text comes from the group's first item. The statement uses unnamed ?
        /// placeholders bound in the order parameters were added, so the table's column order must
        /// match the order GetPersistentPropertyInfos gives. A table created from the same item
        /// type meets this.
        /// </summary>
        private void Insert(params IStorableItem[] storableItems)
        {
            if (!storableItems.Any())
            {
                return;
            }

            lock (DatabaseAccessLock)
            {
                CheckDatabaseSizeIfTimeout();
                OpenDatabaseConnection();
                using (var transaction = ((SQLiteConnection)Connection).BeginTransaction())
                {
                    try
                    {
                        foreach (var sit in DivideStorableItemsIntoSubEnumerablesOnTableName(storableItems))
                        {
                            using (var command = (SQLiteCommand)CreateCommand())
                            {
                                command.Transaction = transaction;
                                // The cached text leaves out auto-increment columns, and
                                // SetParametersRecursive is told to skip them too, so the
                                // placeholder count and the parameter count agree.
                                command.CommandText = GetInsertCommandText(sit[0]);

                                var isFirstItems = true;
                                foreach (var storableItem in sit)
                                {
                                    var paramNo = 0;
                                    SetParametersRecursive(command, storableItem, isFirstItems, ref paramNo, false, true);
                                    // This calls the command directly, not the error-swallowing
                                    // wrapper. An SQLite error therefore jumps to the catch below,
                                    // and the whole transaction, covering every group, is rolled
                                    // back and logged without being rethrown.
                                    command.ExecuteNonQuery();
                                    isFirstItems = false;
                                }
                            }
                        }

                        transaction.Commit();
                        OutOfDiskSpace = false;
                    }
                    catch (SQLiteException ex)
                    {
                        HandleTransactionException(transaction, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Items are grouped by table name and by runtime type name together. Example: three Person
        /// items and one Employee item that both use table People make two groups. LINQ GroupBy
        /// yields groups in the order their first item appears.
        /// </summary>
        private static IEnumerable<IStorableItem[]> DivideStorableItemsIntoSubEnumerablesOnTableName(IEnumerable<IStorableItem> items)
        {
            return items
                .GroupBy(si => new { TableName = si.TableName, TypeName = si.GetType().Name })
                .Select(g => g.ToArray());
        }

        /// <summary>
        /// overwrite chooses INSERT OR REPLACE or INSERT OR IGNORE. Items wrapped in
        /// IStorableOverwriteItem also supply a key and an overwritePrimaryKey flag. Parameters are
        /// set before the text is chosen, because GetUpsertCommandText needs the parameter count to
        /// decide which columns to list. The text is rebuilt for the first item and whenever the
        /// flag differs from the previous item's.
        /// </summary>
        private void Upsert(bool overwrite, params IStorableItem[] storableItems)
        {
            if (!storableItems.Any())
            {
                return;
            }

            lock (DatabaseAccessLock)
            {
                CheckDatabaseSizeIfTimeout();
                OpenDatabaseConnection();
                using (var transaction = ((SQLiteConnection)Connection).BeginTransaction())
                {
                    try
                    {
                        foreach (var sit in (DivideStorableItemsIntoSubEnumerablesOnTableName(storableItems)))
                        {
                            using (var command = (SQLiteCommand)CreateCommand())
                            {
                                command.Transaction = transaction;

                                var isFirstItems = true;
                                var oldOverwritePrimaryKey = false;

                                foreach (var storableItem in sit)
                                {
                                    object key;
                                    bool overwritePrimaryKey;
                                    IStorableItem storableSubItem;

                                    var overwriteable = storableItem as IStorableOverwriteItem;
                                    if (overwriteable != null)
                                    {
                                        key = overwriteable.OverwriteKey;
                                        overwritePrimaryKey = overwriteable.OverwritePrimaryKey;
                                        storableSubItem = overwriteable.StorableItem;
                                    }
                                    else
                                    {
                                        key = null;
                                        overwritePrimaryKey = false;
                                        storableSubItem = storableItem;
                                    }

                                    var paramNo = 0;
                                    // Unlike Insert, auto-increment columns are included
                                    // (skipAutoIncrementColumn is false), so an upsert can write
                                    // an explicit primary key value.
                                    SetParametersRecursive(command, storableSubItem, isFirstItems, ref paramNo, false, false, key, overwritePrimaryKey);

                                    if (isFirstItems || overwritePrimaryKey != oldOverwritePrimaryKey)
                                    {
                                        command.CommandText = GetUpsertCommandText(storableSubItem, overwrite, overwritePrimaryKey, command.Parameters.Count);
                                    }

                                    command.ExecuteNonQuery();
                                    isFirstItems = false;
                                    oldOverwritePrimaryKey = overwritePrimaryKey;
                                }
                            }
                        }

                        transaction.Commit();
                        OutOfDiskSpace = false;
                    }
                    catch (SQLiteException ex)
                    {
                        HandleTransactionException(transaction, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Each table and type group is deleted by primary key in its own transaction through
        /// Delete&lt;object&gt;, so a failure in one group does not undo the groups before it.
        /// </summary>
        private void Delete(params IStorableItem[] storableItems)
        {
            if (!storableItems.Any())
            {
                return;
            }

            foreach (var sit in (DivideStorableItemsIntoSubEnumerablesOnTableName(storableItems)))
            {
                Delete<object>(sit[0].TableName, sit.Select(si => (object)si.PrimaryKey).ToArray());
            }
        }

        /// <summary>
        /// Returns at once when the table is missing or no keys are given. Otherwise all keys are
        /// deleted in one transaction with the cached single-row DELETE, and a failure rolls all of
        /// them back and is logged. The size check runs after the lock-protected delete.
        /// </summary>
        private void Delete<T>(string tableName, params T[] primaryKeys)
        {
            if (!TableExists(tableName))
            {
                return;
            }

            if (!primaryKeys.Any())
            {
                return;
            }

            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();
                using (var transaction = Connection.BeginTransaction())
                {
                    try
                    {
                        DoDelete(tableName, transaction, primaryKeys);
                        transaction.Commit();
                    }
                    catch (SQLiteException ex)
                    {
                        HandleTransactionException(transaction, ex);
                    }
                }

                CheckDatabaseSizeIfTimeout();
            }
        }

        /// <summary>
        /// A negative top throws before anything else. top is 0 for no limit. When a limit or a
        /// sort order is given, rows are chosen by primary key through a subselect. Example: top 10
        /// sorted by Ts gives DELETE FROM [Log] WHERE [Id] IN (SELECT [Id] FROM [Log] ... ORDER BY
        /// [Ts] LIMIT 10). Otherwise the where string is appended directly. Either way it appears
        /// once, so its parameters are added once.
        /// </summary>
        private void Delete(string tableName, WhereExpression whereExpression, int top, IEnumerable<SortColumn> sortColumns)
        {
            if (top < 0)
            {
                throw new ArgumentOutOfRangeException("top", "Negative top value.");
            }

            if (!TableExists(tableName))
            {
                return;
            }

            lock (DatabaseAccessLock)
            {
                using (var command = (SQLiteCommand)CreateCommand())
                {
                    var builder = new StringBuilder(@" DELETE FROM [", 120);
                    builder.Append(tableName);
                    builder.Append("]");

                    if (top != 0 || sortColumns != null)
                    {
                        var primaryKeyColInfo = GetPrimaryKeyColumnInfo(tableName);

                        builder.Append(" WHERE [").Append(primaryKeyColInfo.ColumnName).Append("] IN (");
                        builder.Append(GetSelectString(tableName, new[] {primaryKeyColInfo.ColumnName}, whereExpression,
                                                       top, sortColumns));
                        builder.Append(") ");
                    }
                    else if (whereExpression != null)
                    {
                        builder.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));
                    }

                    // Set parameters
                    if (whereExpression != null)
                    {
                        WhereExpressionSerializer.SetParameters(whereExpression,
                                                                command.Parameters.AddWithValue);
                    }

                    command.CommandText = builder.ToString();
                    ExecuteNonQuery(command);
                }

                CheckDatabaseSizeIfTimeout();
            }

        }

        /// <summary>
        /// The text is cached per table. A missing table is created from the item first.
        /// Auto-increment columns are left out so SQLite assigns them. Example: Person(Id INTEGER
        /// PRIMARY KEY, Name, Age) gives INSERT INTO [Person] ([Name], [Age]) VALUES (?, ?);.
        /// </summary>
        private string GetInsertCommandText(IStorableItem storableItem)
        {
            string strSqlCommand;
            var commandTextKey = storableItem.TableName + @"Insert";
            if (m_SqlCommandTextLookup.TryGetValue(commandTextKey, out strSqlCommand))
            {
                return strSqlCommand;
            }

            if (!TableExists(storableItem.TableName))
            {
                CreateTable(storableItem);
            }

            var columnInfos = GetColumnInfos(storableItem.TableName).Where(ci => !ci.IsAutoIncrement);

            var sb = new StringBuilder(@"INSERT INTO [");
            sb.Append(storableItem.TableName);
            sb.Append(@"] ([");
            sb.Append(string.Join("], [", columnInfos.Select(ci => ci.ColumnName).ToArray()));
            sb.Append(@"]) VALUES (");

            for (var i = 0; i < columnInfos.Count(); i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(@"?");
            }
            sb.Append(@");");

            strSqlCommand = sb.ToString();

            m_SqlCommandTextLookup.Add(commandTextKey, strSqlCommand);
            return strSqlCommand;
        }


        // Upsert command for sqlite with overwrite and overwritePrimaryKey
        // overwritePrimaryKey = false:
        //  overwrite = false: INSERT OR IGNORE INTO ...
        //  overwrite = true: INSERT OR REPLACE INTO ...
        // overwritePrimaryKey = true: UPDATE ... SET ... WHERE pk = oldpk; INSERT INTO ... SELECT oldpk, ... WHERE changes() = 0
        private string GetUpsertCommandText(IStorableItem storableItem, bool overwrite, bool overwritePrimaryKey, int parameterLength)
        {
            // The cache key includes the type name and both flags, so one table can hold up to
            // four texts per item type. Each is built from whichever item first needs it. Example
            // with overwrite on and overwritePrimaryKey off, for columns Id and Name: INSERT OR
            // REPLACE INTO [Person] ([Id], [Name]) SELECT ?, ?;.
            string upsertCommandText;
            var commandTextKey = storableItem.TableName + storableItem.GetType().Name + @"Upsert" + overwrite.ToString() + overwritePrimaryKey.ToString();
            if (m_SqlCommandTextLookup.TryGetValue(commandTextKey, out upsertCommandText))
            {
                return upsertCommandText;
            }

            // Any missing column is added before the column list is read, so the statement never
            // names a column the table lacks.
            EnsureTableExists(storableItem);

            // parameterLength is the parameter count already on the command. With
            // overwritePrimaryKey that count is 2n+1, so the column choice always goes through the
            // property-matching branch of GetRequiredColumnInfos.
            var columnInfos = GetRequiredColumnInfos(storableItem, parameterLength);

            var builder = new StringBuilder();

            if (overwritePrimaryKey)
            {
                // For columns Id and Name this builds UPDATE [T] SET [Id] = ?, [Name] = ? WHERE
                // [Id] = ?; INSERT INTO [T] ([Id], [Name]) SELECT ?, ? WHERE changes() = 0;. The
                // row is moved from the old key to the item's values, and it is inserted only when
                // the UPDATE touched no row.
                var primaryKeyColInfo = GetPrimaryKeyColumnInfo(storableItem.TableName);
                builder.Append(@"UPDATE [");
                builder.Append(storableItem.TableName);
                builder.Append(@"] SET [");
                builder.Append(string.Join("] = ?, [", columnInfos.Select(columnInfo => columnInfo.ColumnName).ToArray()));
                builder.Append(@"] = ? WHERE [");
                builder.Append(primaryKeyColInfo.ColumnName);
                builder.Append(@"] = ?;");

                builder.Append(@" INSERT INTO [");
            }
            else
            {
                builder.Append(@" INSERT OR ");
                builder.Append(overwrite ? @"REPLACE" : @"IGNORE");
                builder.Append(@" INTO [");
            }

            builder.Append(storableItem.TableName);
            builder.Append(@"] ([");
            builder.Append(string.Join(@"], [", columnInfos.Select(columnInfo => columnInfo.ColumnName).ToArray()));
            builder.Append(@"]) SELECT ");

            for (int i = 0; i < columnInfos.Count(); i++)
            {
                if (i > 0)
                {
                    builder.Append(", ");
                }

                builder.Append(@"?");
            }

            builder.Append(overwritePrimaryKey ? @" WHERE changes() = 0;" : @";");

            upsertCommandText = builder.ToString();

            m_SqlCommandTextLookup.Add(commandTextKey, upsertCommandText);
            return upsertCommandText;
        }

        /// <summary>
        /// index runs across the whole recursion, so parameters are numbered p0, p1 and so on in
        /// property order, with collection children placed where their property appears. On the
        /// first item the parameters are created. On later items the existing parameters are
        /// overwritten by position, which works only because items in one group share a type and
        /// therefore a layout. Collection children always supply every property, including
        /// auto-increment ones.
        /// </summary>
        private void SetParametersRecursive(SQLiteCommand command, IStorableItem storableItem, bool isFirstItem, ref int index, bool isCollectionItem = false, bool skipAutoIncrementColumn = true, object key = null, bool overwritePrimaryKey = false)
        {
            var persistentProperties = GetPersistentPropertyInfos(storableItem.GetType());

            // With a key and no primary-key overwrite, the key replaces the item's own primary key
            // value. Replace uses this to write a row under a key the item itself does not carry.
            var replacePrimaryKey = !isCollectionItem && !overwritePrimaryKey && key != null;

            string primaryKeyName = null;
            if (replacePrimaryKey)
            {
                primaryKeyName = GetPrimaryKeyColumnInfo(storableItem.TableName).ColumnName;
            }

            foreach (var persistentProperty in persistentProperties)
            {
                if (persistentProperty.IsCollection)
                {
                    var property = persistentProperty.PropertyInfo.GetValue(storableItem, null) as IEnumerable;
                    if (property != null)
                    {
                        foreach (IStorableItem propertyValue in property)
                        {
                            SetParametersRecursive(command, propertyValue, isFirstItem, ref index, true);
                        }
                    }
                }
                else if (isCollectionItem || !skipAutoIncrementColumn || !persistentProperty.IsAutoIncremented)
                {
                    // Every value passes through EnsureCorrectValue, so null becomes DBNull, enums
                    // become their names and floats become doubles before binding.
                    var obj = (replacePrimaryKey && persistentProperty.PropertyInfo.Name.Equals(primaryKeyName)) ? key : EnsureCorrectValue(persistentProperty.PropertyInfo.GetValue(storableItem, null));
                    if (isFirstItem)
                    {
                        command.Parameters.Add(new SQLiteParameter("p" + index.ToString(CultureInfo.InvariantCulture), obj));
                    }
                    else
                    {
                        command.Parameters[index].Value = obj;
                    }

                    ++index;
                }
            }

            // Gives the parameter list the layout of the UPDATE-then-INSERT text. Example with two
            // columns: p0 and p1 feed SET, oldPrimaryKey feeds the WHERE, and copies named p2 and
            // p3 feed the INSERT's SELECT, which makes five parameters for five placeholders.
            if (overwritePrimaryKey)
            {
                var prmts = new SQLiteParameter[command.Parameters.Count + 1];
                prmts[0] = new SQLiteParameter("oldPrimaryKey", key);
                for (var i = 0; i < command.Parameters.Count; i++)
                {
                    prmts[i + 1] = new SQLiteParameter("p" + index.ToString(CultureInfo.InvariantCulture), command.Parameters[i].Value);
                    ++index;
                }
                command.Parameters.AddRange(prmts);
            }
        }

        /// <summary>
        /// Null becomes DBNull.Value and an enum becomes its name, which fits the nvarchar(50)
        /// column DataTypeMapping gives enums. A float is turned into a double through its string
        /// form. Example: 0.1f becomes the double 0.1, not 0.100000001490116, which a plain
        /// widening conversion would give. The same culture's number format is used to write and to
        /// parse.
        /// </summary>
        private static object EnsureCorrectValue(object value, bool isAutoIncremented = false)
        {
            if (value == null || isAutoIncremented)
            {
                value = DBNull.Value;
            }
            else if (value is Enum)
            {
                value = value.ToString();
            }
            else if (value is float)
            {
                // Convert from float (REAL in the database) to double string representation
                return double.Parse(((float)value).ToString(CultureInfo.CurrentUICulture.NumberFormat),
                                    CultureInfo.CurrentUICulture.NumberFormat);
            }

            return value;
        }

        private void DoDelete<T>(string tableName, DbTransaction sqLiteTransaction, params T[] primaryKeys)
        {
            lock (DatabaseAccessLock)
            {
                using (var command = (SQLiteCommand)CreateCommand())
                {
                    var commandText = GetDeleteCommandText(tableName);
                    if (commandText == null)
                    {
                        return;
                    }

                    command.CommandText = commandText;

                    command.Transaction = (SQLiteTransaction)sqLiteTransaction;

                    foreach (var t in primaryKeys)
                    {
                        command.Parameters.Clear();
                        command.Parameters.AddWithValue("@pk", t);
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private string GetDeleteCommandText(string tableName)
        {
            string strSqlCommand;
            var commandTextKey = tableName + @"Delete";
            if (m_SqlCommandTextLookup.TryGetValue(commandTextKey, out strSqlCommand))
            {
                return strSqlCommand;
            }

            var columnInfo = GetPrimaryKeyColumnInfo(tableName);

            var sb = new StringBuilder(@"DELETE FROM [", 120);
            sb.Append(tableName);
            sb.Append(@"] WHERE [");
            sb.Append(columnInfo.ColumnName);
            sb.Append(@"] = @pk;");
            strSqlCommand = sb.ToString();

            m_SqlCommandTextLookup.Add(commandTextKey, strSqlCommand);
            return strSqlCommand;
        }

        /// <summary>
        /// The callback runs while DatabaseAccessLock is held and the reader is open. The reader is
        /// disposed as soon as the callback returns, so the callback must read everything it needs
        /// and not return a lazy sequence over the reader.
        /// </summary>
        private T SelectWithLock<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression = null, string[] columns = null, int top = 0, IEnumerable<SortColumn> sortColumns = null)
        {
            Assert.IsNotNull(callback, "The value cannot be null");
            Assert.IsNotNullOrEmpty(tableName, "The value cannot be null or an empty string");

            lock (DatabaseAccessLock)
            {
                return Select(callback, tableName, whereExpression, columns, top, sortColumns);
            }
        }

        /// <summary>
        /// The lock-free form serves IDatabaseManagerLegacy.SelectWithoutDotNetLock. It opens the
        /// connection if needed and relies on the caller for any locking.
        /// </summary>
        private T Select<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression = null, string[] columns = null, int top = 0, IEnumerable<SortColumn> sortColumns = null)
        {
            Assert.IsNotNull(callback, "The value cannot be null");
            Assert.IsNotNullOrEmpty(tableName, "The value cannot be null or an empty string");

            OpenDatabaseConnection();
            using (var command = (SQLiteCommand)CreateCommand())
            {
                command.CommandText = GetSelectString(tableName, columns, whereExpression, top, sortColumns);
                command.Prepare();

                if (whereExpression != null)
                {
                    WhereExpressionSerializer.SetParameters(whereExpression, command.Parameters.AddWithValue);
                }

                using (var dataReader = ExecuteReader(command))
                {
                    return callback(dataReader);
                }
            }
        }

        /// <summary>
        /// The table name must not be empty or contain ']', and top must not be negative. Column
        /// and sort names must not contain ']', so no name can end its bracketed identifier.
        /// Example: table Log, columns Id and Msg, sorted by Ts descending, top 10 gives SELECT
        /// [Id], [Msg] FROM [Log] ORDER BY [Ts] DESC LIMIT 10. A null column list selects *, and
        /// top 0 adds no LIMIT.
        /// </summary>
        private static string GetSelectString(string tableName, string[] columns, WhereExpression whereExpression, int top, IEnumerable<SortColumn> sortColumns = null)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentException("Null or empty string", "tableName");
            }

            VerifyTableName(tableName);

            if (top < 0)
            {
                throw new ArgumentOutOfRangeException("top", "Negative top value.");
            }

            var builder = new StringBuilder(@"SELECT ");
            if (columns == null)
            {
                builder.Append(@"*");
            }
            else
            {
                if (columns.Contains(null) || columns.Contains(""))
                {
                    throw new ArgumentException("Empty column name.", "columns");
                }
                if (columns.Any(c => c.Contains(@"]")))
                {
                    throw new ArgumentException(@"']' is not allowed in column names.", "columns");
                }

                builder.Append(@"[").Append(string.Join(@"], [", columns)).Append(@"]");
            }
            builder.Append(@" FROM [").Append(tableName).Append(@"]");
            if (whereExpression != null)
            {
                builder.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));
            }

            if (sortColumns != null)
            {
                if (sortColumns.Any(sc => sc.ColumnName.Contains(@"]")))
                {
                    throw new ArgumentException(@"']' is not allowed in sort column names.", "sortColumns");
                }

                builder.Append(" ORDER BY");

                var first = true;
                foreach (var sortColumn in sortColumns)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        builder.Append(",");
                    }

                    builder.Append(" [").Append(sortColumn.ColumnName).Append("]");
                    if (sortColumn.Direction == ListSortDirection.Descending)
                    {
                        builder.Append(" DESC");
                    }
                }
            }

            if (top > 0)
            {
                builder.Append(@" LIMIT ").Append(top);
            }

            return builder.ToString();
        }

        private static void VerifyTableName(string tableName)
        {
            VerifyIdentifier(tableName, "tableName");
        }

        private static void VerifyColumnName(string columnName)
        {
            VerifyIdentifier(columnName, "columnName");
        }

        /// <summary>
        /// A null identifier passes this check. Only a ']' is rejected, because every generated
        /// statement wraps identifiers in square brackets.
        /// </summary>
        private static void VerifyIdentifier(string identifier, string identifierName)
        {
            if (identifier != null && identifier.Contains("]"))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, @"']' is not allowed in {0}.", identifierName), identifierName);
            }
        }

        /// <summary>
        /// SQLite returns the literal 1 as a 64-bit integer, so the result is compared with a long.
        /// An empty table gives no row, and ExecuteScalar returns null for that, so the answer is
        /// false. A missing table also gives false, after its error has been logged.
        /// </summary>
        private bool Any(string tableName)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();
                using (var command = (SQLiteCommand)CreateCommand())
                {
                    command.CommandText = string.Format(CultureInfo.InvariantCulture, @"SELECT 1 FROM [{0}] LIMIT 1", tableName);
                    var obj = ExecuteScalar(command);
                    const long result = 1;
                    return obj != null && result.Equals(obj);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the statement fails, because ExecuteScalar then returns null. A non-null
        /// result is converted with Convert.ToInt64.
        /// </summary>
        private long Count(string tableName, WhereExpression whereExpression = null)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                long count = 0;

                OpenDatabaseConnection();
                using (var command = (SQLiteCommand)CreateCommand())
                {
                    var sql = new StringBuilder(@"SELECT COUNT(*) FROM [", 120);
                    sql.Append(tableName);
                    sql.Append(@"]");

                    if (whereExpression != null)
                    {
                        sql.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));
                        WhereExpressionSerializer.SetParameters(whereExpression, command.Parameters.AddWithValue);
                    }

                    command.CommandText = sql.ToString();

                    var obj = ExecuteScalar(command);
                    if (obj != null)
                    {
                        count = Convert.ToInt64(obj, CultureInfo.InvariantCulture);
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// MIN or MAX over an empty table returns NULL, which gives default(T). When a direct cast
        /// fails, integer results are widened to long or narrowed to int; for example MAX over an
        /// int column comes back as long, and T int goes through Convert.ToInt32. A string result
        /// becomes a DateTime only when the column is declared "datetime"; anything else rethrows.
        /// An SQLite error gives default(T).
        /// </summary>
        private T GetMinMaxValue<T>(string tableName, string columnName, bool isMax, WhereExpression whereExpression = null)
        {
            VerifyTableName(tableName);
            VerifyColumnName(columnName);

            lock (DatabaseAccessLock)
            {
                var value = default(T);
                object obj = null;
                try
                {
                    using (var command = (SQLiteCommand)Connection.CreateCommand())
                    {
                        var sql = new StringBuilder(@"SELECT ");
                        sql.Append(isMax ? "MAX([" : "MIN([");
                        sql.Append(columnName);
                        sql.Append(@"]) FROM [");
                        sql.Append(tableName);
                        sql.Append(@"]");

                        if (whereExpression != null)
                        {
                            sql.Append(WhereExpressionSerializer.ToParameterizedWhereString(whereExpression));
                            WhereExpressionSerializer.SetParameters(whereExpression, command.Parameters.AddWithValue);
                        }

                        command.CommandText = sql.ToString();

                        OpenDatabaseConnection();
                        obj = command.ExecuteScalar();

                        value = obj != DBNull.Value ? (T)obj : default(T);
                    }
                }
                catch (InvalidCastException)
                {
                    if ((obj is int || obj is long) && (typeof(T) == typeof(long) || typeof(T) == typeof(long?)))
                    {
                        value = (T)(object)Convert.ToInt64(obj, CultureInfo.InvariantCulture);
                    }
                    else if (obj is long && typeof(T) == typeof(int))
                    {
                        value = (T)(object)Convert.ToInt32(obj, CultureInfo.InvariantCulture);
                    }
                    else if (obj is string && (typeof(T) == typeof(DateTime) || typeof(T) == typeof(DateTime?)))
                    {
                        var col = GetColumnInfos(tableName).FirstOrDefault(ci => ci.ColumnName.Equals(columnName));
                        if (col == null || !col.SqlColumnTypeName.Equals("datetime"))
                        {
                            throw;
                        }

                        value = (T)(object)Convert.ToDateTime(obj, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (SQLiteException)
                {
                    value = default(T);
                }

                return value;
            }
        }


        #endregion

        #region Protected Methods

        /// <summary>
        /// Runs InformationSchema through the base Query helper, so internal PELDEVIO_SYS tables
        /// are left out.
        /// </summary>
        private IEnumerable<string> GetTableNames()
        {
            return Query(CreateHelper.Create<string>, InformationSchema);
        }

        #endregion

        #region Private Methods

        private static DbDataAdapter CreateDataAdapter(string selectCommandText, DbConnection dbConnection)
        {
            return new SQLiteDataAdapter(selectCommandText, dbConnection as SQLiteConnection);
        }

        /// <summary>
        /// The adapter is created with an empty select text after the connection is ensured open;
        /// the caller sets its commands.
        /// </summary>
        private DbDataAdapter CreateDataAdapter()
        {
            OpenDatabaseConnection();
            return CreateDataAdapter(string.Empty, Connection);
        }

        /// <summary>
        /// An error is logged together with the command text, and the size check still runs
        /// afterwards.
        /// </summary>
        private void ClearTable(string tableName)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();
                // Use "DELETE FROM" because it is faster
                using (var command = CreateCommand())
                {
                    try
                    {
                        command.CommandText = string.Format(CultureInfo.InvariantCulture, DeleteFrom, tableName);
                        command.ExecuteNonQuery();
                        OutOfDiskSpace = false;
                    }
                    catch (SQLiteException ex)
                    {
                        HandleSqlErrors(ex, command);
                    }
                }

                CheckDatabaseSizeIfTimeout();
            }
        }

        /// <summary>
        /// After the rows are deleted, the connection is replaced and m_TableCache is cleared. A
        /// plain open and close on the new object follows, then a full reopen through
        /// OpenDatabaseConnection, so the caller ends up with a configured open connection.
        /// </summary>
        private void ClearTableAndResetConnection(string tableName)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();
                ClearTable(tableName);
                CloseConnection();
                Connection.ConnectionString = ConnectionString;
                Connection.Open();
                Connection.Close();
                OpenDatabaseConnection();
            }
        }

        /// <summary>
        /// Returns false when the file already exists. Otherwise an empty file is created, and
        /// VerifyDatabase(false) sets the page size on the new file, runs the integrity check and
        /// closes the connection again. A true result makes OpenDatabaseConnection raise the
        /// Created event. Nested locking on DatabaseAccessLock works because C# lock is reentrant
        /// on the same thread.
        /// </summary>
        private bool CreateDatabase()
        {
            lock (DatabaseAccessLock)
            {
                if (DatabaseExists())
                {
                    return false;
                }

                SQLiteConnection.CreateFile(FilePath);
                VerifyDatabase(false);
                LogInfo("Database created.");
            }

            return true;
        }

        private void FireStorageCreated()
        {
            if (m_StorageCreated != null)
            {
                m_StorageCreated.Fire(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Path.ChangeExtension swaps the extension. Example: \Storage\Main.db becomes
        /// \Storage\Main.db-wal.
        /// </summary>
        private bool WalFileExists()
        {
            var fileName = Path.ChangeExtension(FilePath, "db-wal");
            return File.Exists(fileName);
        }

        /// <summary>
        /// Each listed file is deleted only if it exists. An IOException is logged and the loop
        /// continues with the next file.
        /// </summary>
        private void DeleteAdditionalBinaryFiles()
        {
            foreach (var file in SQLiteDatabaseConstantsCF.AdditionalBinaryFiles)
            {
                if (!File.Exists(file))
                {
                    continue;
                }

                try
                {
                    File.Delete(file);
                }
                catch (IOException e)
                {
                    LogError("Failed to delete: " + e.Message);
                }
            }
        }

        #endregion

        #region Static definitions

        /// <summary>
        /// Indexed by the numeric DbType value, so entries must stay in DbType enum order.
        /// Examples: DbType.Int64 is 12 and maps to long; DbType.String is 16 and maps to string.
        /// </summary>
        private static readonly Type[] DbTypeToType =
            {
                typeof (string),
                typeof (byte[]),
                typeof (byte),
                typeof (bool),
                typeof (decimal),
                typeof (DateTime),
                typeof (DateTime),
                typeof (decimal),
                typeof (double),
                typeof (Guid),
                typeof (short),
                typeof (int),
                typeof (long),
                typeof (object),
                typeof (sbyte),
                typeof (float),
                typeof (string),
                typeof (DateTime),
                typeof (ushort),
                typeof (uint),
                typeof (ulong),
                typeof (double),
                typeof(string), // AnsiStringFixedLength
                typeof(string), // StringFixedLength
                typeof(string), // Xml
                typeof(string)  // DateTime2
            };

        /// <summary>
        /// Keys are uppercase type names without any size. MapTypeToDbType normalises declared
        /// types to this form before the lookup. Both "REAL" and "FLOAT" map to Double, so a float
        /// property's REAL column reads back as double. "INTEGER" maps to Int64, which fits
        /// CompareTypes treating INTEGER primary keys as long.
        /// </summary>
        private static readonly Dictionary<string, DbType> SQLiteTypeStringToDbType = new Dictionary<string, DbType>
            {
                {@"BIGINT",DbType.Int64},
                {@"BIGUINT",DbType.UInt64},
                {@"BINARY",DbType.Binary},
                {@"BIT",DbType.Boolean},
                {@"BLOB",DbType.Binary},
                {@"BOOL",DbType.Boolean},
                {@"BOOLEAN",DbType.Boolean},
                {@"CHAR",DbType.AnsiStringFixedLength},
                {@"CLOB",DbType.String},
                {@"COUNTER",DbType.Int64},
                {@"CURRENCY",DbType.Decimal},
                {@"DATE",DbType.DateTime},
                {@"DATETIME",DbType.DateTime},
                {@"DECIMAL",DbType.Decimal},
                {@"DOUBLE",DbType.Double},
                {@"FLOAT",DbType.Double},
                {@"GENERAL",DbType.Binary},
                {@"GUID",DbType.Guid},
                {@"IDENTITY",DbType.Int64},
                {@"IMAGE",DbType.Binary},
                {@"INT",DbType.Int32},
                {@"INT8",DbType.SByte},
                {@"INT16",DbType.Int16},
                {@"INT32",DbType.Int32},
                {@"INT64",DbType.Int64},
                {@"INTEGER",DbType.Int64},
                {@"INTEGER8",DbType.SByte},
                {@"INTEGER16",DbType.Int16},
                {@"INTEGER32",DbType.Int32},
                {@"INTEGER64",DbType.Int64},
                {@"LOGICAL",DbType.Boolean},
                {@"LONG",DbType.Int64},
                {@"LONGCHAR",DbType.String},
                {@"LONGTEXT",DbType.String},
                {@"LONGVARCHAR",DbType.String},
                {@"MEMO",DbType.String},
                {@"MONEY",DbType.Decimal},
                {@"NCHAR",DbType.StringFixedLength},
                {@"NOTE",DbType.String},
                {@"NTEXT",DbType.String},
                {@"NUMBER",DbType.Decimal},
                {@"NUMERIC",DbType.Decimal},
                {@"NVARCHAR",DbType.String},
                {@"OLEOBJECT",DbType.Binary},
                {@"RAW",DbType.Binary},
                {@"REAL",DbType.Double},
                {@"SINGLE",DbType.Single},
                {@"SMALLDATE",DbType.DateTime},
                {@"SMALLINT",DbType.Int16},
                {@"SMALLUINT",DbType.UInt16},
                {@"STRING",DbType.String},
                {@"TEXT",DbType.String},
                {@"TIME",DbType.DateTime},
                {@"TIMESTAMP",DbType.DateTime},
                {@"TINYINT",DbType.Byte},
                {@"TINYSINT",DbType.SByte},
                {@"UINT",DbType.UInt32},
                {@"UINT8",DbType.Byte},
                {@"UINT16",DbType.UInt16},
                {@"UINT32",DbType.UInt32},
                {@"UINT64",DbType.UInt64},
                {@"ULONG",DbType.UInt64},
                {@"UNIQUEIDENTIFIER",DbType.Guid},
                {@"UNSIGNEDINTEGER",DbType.UInt64},
                {@"UNSIGNEDINTEGER8",DbType.Byte},
                {@"UNSIGNEDINTEGER16",DbType.UInt16},
                {@"UNSIGNEDINTEGER32",DbType.UInt32},
                {@"UNSIGNEDINTEGER64",DbType.UInt64},
                {@"VARBINARY",DbType.Binary},
                {@"VARCHAR",DbType.AnsiString},
                {@"VARCHAR2",DbType.AnsiString},
                {@"YESNO",DbType.Boolean}
            };

        private static string ParameterizedName(string columnName)
        {
            return ParamPrefix + columnName.Replace(" ", string.Empty) + 'P';
        }

        /// <summary>
        /// Gives the declared SQLite type written for a .NET type. DateTime? is the only nullable
        /// type handled; any other unlisted type is logged and throws ArgumentOutOfRangeException.
        /// ushort is written as "int" and ulong as "bigint", so they read back as int and long
        /// through the reverse tables. Enums are recognised by their direct base type Enum.
        /// </summary>
        private string DataTypeMapping(Type type)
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
                return "varbinary";
            }

            if (type == typeof(DateTime) || type == typeof(DateTime?) || type == typeof(SqlDateTime))
            {
                return "datetime";
            }

            if (type == typeof(decimal) || type == typeof(SqlDecimal))
            {
                return "numeric";
            }

            if (type == typeof(double) || type == typeof(SqlDouble))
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

            if (type == typeof(int) || type == typeof(SqlInt32))
            {
                return "int";
            }

            if (type == typeof(uint))
            {
                return "uint32";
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

            if (type == typeof(float) || type == typeof(SqlSingle))
            {
                return "real";
            }

            if (type == typeof(string) || type == typeof(SqlString))
            {
                return "nvarchar(255)";
            }

            if (type.BaseType == typeof(Enum))
            {
                return "nvarchar(50)";
            }

            LogError("GetDBType do not handle this type yet: " + type.FullName);
            throw new ArgumentOutOfRangeException("type");
        }

        /// <summary>
        /// Example: "nvarchar(50)" has "(50)" removed, is uppercased with the invariant culture to
        /// "NVARCHAR", and gives DbType.String. Bulk insert also passes .NET type names here, such
        /// as "Int32" for DbType.Int32. A name missing from the table throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static DbType MapTypeToDbType(string sqliteTypeString)
        {
            // Remove parameters, i.e. varchar(255)
            var paramsIdx = sqliteTypeString.IndexOf('(');
            if (paramsIdx >= 0)
            {
                sqliteTypeString = sqliteTypeString.Remove(paramsIdx, sqliteTypeString.Length - paramsIdx);
            }

            sqliteTypeString = sqliteTypeString.ToUpper(CultureInfo.InvariantCulture);
            DbType type;
            if (!SQLiteTypeStringToDbType.TryGetValue(sqliteTypeString, out type))
            {
                throw new ArgumentOutOfRangeException("sqliteTypeString");
            }

            return type;
        }

        private static Type DataTypeMapping(string sqliteTypeString)
        {
            return ConvertDbTypeToType(MapTypeToDbType(sqliteTypeString));
        }

        private static Type ConvertDbTypeToType(DbType dbType)
        {
            return DbTypeToType[(int)dbType];
        }

        #endregion

        #region Column properties

        // Create SQL string for a new table
        string GetCreateTableCommandString(IStorableItem storableItem)
        {
            // The opening "([" supplies the first column's bracket, because AddCreateTable writes
            // ", [" only before later columns. Example: Person with an auto-incremented long key
            // Id and a string Name gives CREATE TABLE [Person] ([Id]  INTEGER PRIMARY KEY, [Name]
            // nvarchar(255)).
            var sqlString = new StringBuilder(@"CREATE TABLE [");
            sqlString.Append(storableItem.TableName);
            sqlString.Append(@"] ([");

            var firstColumn = true;
            LoopProperties(storableItem, sqlString, ref firstColumn, false);

            sqlString.Append(@")");
            return sqlString.ToString();
        }

        /// <summary>
        /// Collection properties add one set of columns for each child item present when the table
        /// is created, and firstColumn is shared by reference so commas come out right across the
        /// recursion. A null collection adds no columns. A collection property that is not
        /// IEnumerable throws ArgumentException.
        /// </summary>
        void LoopProperties(IStorableItem storableItem, StringBuilder sqlString, ref bool firstColumn, bool isCollectionMember)
        {
            foreach (var persistentPropertyInfo in GetPersistentPropertyInfos(storableItem.GetType()))
            {
                if (persistentPropertyInfo.IsCollection)
                {
                    var property = persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null);
                    if (property != null)
                    {
                        var collection = property as IEnumerable;
                        if (collection == null)
                        {
                            throw new ArgumentException("Properties marked with StorageCollectionPersistAttribute should implement IEnumerable");
                        }

                        foreach (IStorableItem storableChildItem in collection)
                        {
                            LoopProperties(storableChildItem, sqlString, ref firstColumn, true);
                        }
                    }
                }
                else
                {
                    AddCreateTable(storableItem, sqlString, ref firstColumn, persistentPropertyInfo, isCollectionMember);
                }
            }
        }


        /// <summary>
        /// A child in a collection names its column after its own TableName, while any other item
        /// uses the property name. An object-typed property takes its type from the current value,
        /// and a null value throws StorageException because no type can be chosen. The column text
        /// is appended only when a name was written.
        /// </summary>
        void AddCreateTable(IStorableItem storableItem, StringBuilder sqlString, ref bool firstColumn, PersistentPropertyInfo persistentPropertyInfo, bool isCollectionMember)
        {
            var dbType = string.Empty;
            var firstPrimarikeySuccessfullyAdded = false;
            var isAutoIncrementedPrimaryKeyAdded = false;
            var columnBuilder = new StringBuilder();
            var propertyInfo = persistentPropertyInfo.PropertyInfo;

            // Append comma between every definition (not the first one)
            if (!firstColumn)
            {
                columnBuilder.Append(@", [");
            }
            else
            {
                firstColumn = false;
            }

            // append column name
            var columnName = isCollectionMember ? storableItem.TableName : propertyInfo.Name;
            if (!string.IsNullOrEmpty(columnName))
            {
                VerifyColumnName(columnName);

                columnBuilder.Append(columnName);
                firstPrimarikeySuccessfullyAdded = true;
            }

            columnBuilder.Append(@"] ");

            if (propertyInfo.PropertyType == typeof(object))
            {
                // Since we dont know the type we have to check whats in the storable item
                var objValue = propertyInfo.GetValue(storableItem, null);
                if (objValue == null)
                {
                    throw new StorageException("Not possible to get data type for column " + columnName +
                        ". Table could not be created.");
                }

                dbType = DataTypeMapping(objValue.GetType());
            }
            else
            {
                dbType = DataTypeMapping(propertyInfo.PropertyType);
            }

            var primaryKeyBuilder = new StringBuilder();
            // An auto-incremented non-GUID key becomes INTEGER PRIMARY KEY in place of its mapped
            // type; SQLite then uses it as the rowid alias. An auto-incremented GUID keeps its
            // type, adds ROWGUIDCOL, and still gets NOT NULL PRIMARY KEY. Any other key is written
            // as its type plus NOT NULL PRIMARY KEY.
            if (persistentPropertyInfo.IsPrimaryKey)
            {
                if (persistentPropertyInfo.IsAutoIncremented)
                {
                    if (dbType.Equals("uniqueidentifier"))
                    {
                        // Special case for GUID ROWGUIDCOL is used to follow the MSSQLCE way of doing this
                        primaryKeyBuilder.Append(" ROWGUIDCOL");
                    }
                    else
                    {
                        isAutoIncrementedPrimaryKeyAdded = true;
                        primaryKeyBuilder.Append(" INTEGER PRIMARY KEY");
                    }
                }

                if (!isAutoIncrementedPrimaryKeyAdded)
                {
                    primaryKeyBuilder.Append(" NOT NULL PRIMARY KEY");
                }
            }

            if (!isAutoIncrementedPrimaryKeyAdded && !string.IsNullOrEmpty(dbType))
            {
                columnBuilder.Append(dbType);
            }

            if (!string.IsNullOrEmpty(primaryKeyBuilder.ToString()))
            {
                columnBuilder.Append(primaryKeyBuilder);
            }

            if (firstPrimarikeySuccessfullyAdded)
            {
                sqlString.Append(columnBuilder);
            }
        }

        /// <summary>
        /// When the table's column count equals the parameter count, every column is used in table
        /// order. Otherwise the item's flattened properties are matched to columns by exact name,
        /// in property order. Example: table Id, A, B, X and an item with properties Id, A and B
        /// give three parameters against four columns, so the columns are Id, A and B.
        /// </summary>
        private IEnumerable<ColumnInfo> GetRequiredColumnInfos(IStorableItem storableItem, int noOfColumnsRequired)
        {
            var allColumns = GetColumnInfos(storableItem.TableName).ToList();
            if (allColumns.Count() == noOfColumnsRequired)
            {
                return allColumns;
            }

            var allPersistentPropertyInfos = new List<PersistentPropertyInfo>();
            GetAllProperties(storableItem, ref allPersistentPropertyInfos);

            return allPersistentPropertyInfos.Where(persistentPropertyInfo => allColumns.Any(col => col.ColumnName.Equals(persistentPropertyInfo.PropertyInfo.Name, StringComparison.Ordinal))).Select(persistentPropertyInfo => allColumns.FirstOrDefault(col => col.ColumnName.Equals(persistentPropertyInfo.PropertyInfo.Name, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Flattens collections the same way LoopProperties does, so the property order here
        /// matches the order in which parameters were added.
        /// </summary>
        private void GetAllProperties(IStorableItem storableItem, ref List<PersistentPropertyInfo> allPersistentPropertyInfos)
        {
            foreach (var persistentPropertyInfo in GetPersistentPropertyInfos(storableItem.GetType()))
            {
                if (persistentPropertyInfo.IsCollection)
                {
                    var property = persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null);
                    if (property != null)
                    {
                        var collection = property as IEnumerable;
                        if (collection == null)
                        {
                            throw new ArgumentException("Properties marked with StorageCollectionPersistAttribute should implement IEnumerable");
                        }

                        foreach (IStorableItem storableChildItem in collection)
                        {
                            GetAllProperties(storableChildItem, ref allPersistentPropertyInfos);
                        }
                    }
                }
                else
                {
                    allPersistentPropertyInfos.Add(persistentPropertyInfo);
                }
            }
        }

        /// <summary>
        /// Returns an empty collection for a missing table instead of loading a schema.
        /// </summary>
        private IEnumerable<ColumnInfo> GetColumnInfos(string tableName)
        {
            return TableExists(tableName) ? GetTableInfo(tableName).ColumnInfos : new Collection<ColumnInfo>();
        }

        /// <summary>
        /// There is no existence check, so this goes straight to GetTableInfo for the named table.
        /// </summary>
        private ColumnInfo GetPrimaryKeyColumnInfo(string tableName)
        {
            return GetTableInfo(tableName).PrimaryKeyColumnInfo;
        }

        /// <summary>
        /// Loads the schema when the key is missing or null. If loading fails and no key exists,
        /// the dictionary indexer throws KeyNotFoundException; if a null entry was there, null is
        /// returned.
        /// </summary>
        private TableInfo GetTableInfo(string tableName)
        {
            TableInfo tableInfo;
            lock (DatabaseAccessLock)
            {
                // Table might have been created on disk by other instances of SQLiteDatabaseManage
                if (!m_TableCache.ContainsKey(tableName) || m_TableCache[tableName] == null)
                {
                    UpdateTableInfoCache(tableName);
                }

                tableInfo = m_TableCache[tableName];
            }

            return tableInfo;
        }

        /// <summary>
        /// Quotes are doubled before the name goes into the literal. Example: O'Brien becomes
        /// 'O''Brien'. A found table gets a null entry, which marks it as existing and discards any
        /// loaded schema. An empty result or a failed query returns null from ExecuteScalar and
        /// leaves the cache unchanged.
        /// </summary>
        private void UpdateTableExistsCache(string tableName)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                object count;

                using (var command = CreateCommand())
                {
                    command.CommandText = string.Format(CultureInfo.InvariantCulture, GetTable, EscapeStringLiteral(tableName));

                    OpenDatabaseConnection();
                    count = ExecuteScalar((SQLiteCommand)command);
                }

                if (count == null)
                {
                    return; // return if command failed
                }

                if (m_TableCache.ContainsKey(tableName))
                {
                    m_TableCache[tableName] = null;
                }
                else
                {
                    m_TableCache.Add(tableName, null);
                }
            }
        }

        private static string EscapeStringLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The column list comes first. Then each index read from sqlite_master sets IndexName and
        /// IndexDirection on its column; Single requires exactly one matching column name. A
        /// StorageReaderException from either read is logged and leaves the cache entry as it was.
        /// </summary>
        private void UpdateTableInfoCache(string tableName)
        {
            try
            {
                var tableInfo = new TableInfo(ReadColumnInfosFromDatabase(tableName));

                foreach (var index in ReadIndicesForTableFromDatabase(tableName))
                {
                    var index1 = index;
                    var columnInfo = tableInfo.ColumnInfos.Single(c => c.ColumnName == index1.ColumnName);
                    columnInfo.IndexName = index.IndexName;
                    columnInfo.IndexDirection = index.IndexDirection;
                }

                m_TableCache[tableName] = tableInfo;
            }
            catch (StorageReaderException e)
            {
                Log.Error("Failed updating table info cache.", e);
            }
        }

        private IEnumerable<ColumnInfo> ReadColumnInfosFromDatabase(string tableName)
        {
            var sql = string.Format(CultureInfo.InvariantCulture, @"PRAGMA table_info('{0}')", EscapeStringLiteral(tableName));
            return Query(CreateColumnInfos, sql);
        }

        private IEnumerable<Index> ReadIndicesForTableFromDatabase(string tableName)
        {
            var sql = string.Format(CultureInfo.InvariantCulture, GetIndexInfo, EscapeStringLiteral(tableName));
            return Query(CreateIndicesFromReader, sql);
        }

        /// <summary>
        /// The SQL type name is kept exactly as declared. A column counts as auto-increment only
        /// when it is a primary key declared exactly "INTEGER" or "ROWGUIDCOL", case-sensitively;
        /// "INTEGER" is what AddCreateTable writes for an auto-incremented key. Insert and the
        /// legacy bulk insert rely on this flag to leave such columns out.
        /// </summary>
        private static IEnumerable<ColumnInfo> CreateColumnInfos(IDataReader dataReader)
        {
            var columnInfos = new List<ColumnInfo>();

            while (dataReader.Read())
            {
                var columnName = dataReader.GetString(1);
                var columnType = dataReader.GetString(2);
                var notNull = dataReader.GetBoolean(3);
                var isPrimaryKey = dataReader.GetBoolean(5);
                var isAutoIncrement = isPrimaryKey
                                      && (columnType == "INTEGER" || columnType == "ROWGUIDCOL");

                var columnInfo = new ColumnInfo
                                     {
                                         ColumnName = columnName,
                                         ColumnType = DataTypeMapping(columnType),
                                         SqlColumnTypeName = columnType,
                                         NotNull = notNull,
                                         IsPrimaryKey = isPrimaryKey,
                                         IsAutoIncrement = isAutoIncrement
                                     };

                columnInfos.Add(columnInfo);
            }

            return columnInfos;
        }

        /// <summary>
        /// Parses the layout written by the CreateIndex constant. Example: CREATE INDEX
        /// [Idx_Person_Name] ON [Person]([Name] ...) gives the index name from the first bracket
        /// pair, and the column from the text after "([" up to the next ']'. The direction is the
        /// four characters just before the final character, with leading spaces removed, parsed
        /// case-insensitively as IndexDirection.
        /// </summary>
        private static IEnumerable<Index> CreateIndicesFromReader(IDataReader dataReader)
        {
            var indices = new List<Index>();

            while (dataReader.Read())
            {
                var tableName = dataReader[0] as string;
                var sqlString = dataReader[1] as string;

                if (tableName != null && sqlString != null)
                {
                    var indexNameStart = sqlString.IndexOf(@"[", 0, StringComparison.OrdinalIgnoreCase) + 1;
                    var indexNameEnd = sqlString.IndexOf(@"]", 0, StringComparison.OrdinalIgnoreCase);
                    var indexName = sqlString.Substring(indexNameStart, indexNameEnd - indexNameStart);

                    var columnNameStart = sqlString.IndexOf(@"([", 0, StringComparison.OrdinalIgnoreCase) + 2;
                    var str = sqlString.Substring(columnNameStart);
                    var columnNameEnd = str.IndexOf(@"]", 0, StringComparison.OrdinalIgnoreCase);
                    var columnName = str.Substring(0, columnNameEnd);

                    var indexDirectionString = str.Substring(str.Length - 5, 4);
                    var indexDirection = (IndexDirection)Enum.Parse(typeof(IndexDirection), indexDirectionString.TrimStart(), true);

                    var index = new Index(tableName, columnName, indexDirection, indexName);
                    indices.Add(index);
                }
            }

            return indices;
        }


        #endregion

        /// <summary>
        /// Describes one single-column index. When no name is given, it is named IndexPrefix plus
        /// table and column, for example Idx_Person_Name. ColumnName can be changed so a column
        /// rename can redirect an index before it is recreated.
        /// </summary>
        private class Index
        {
            public Index(string tableName, string columnName, IndexDirection indexDirection, string indexName = null)
            {
                TableName = tableName;
                ColumnName = columnName;
                IndexDirection = indexDirection;
                IndexName = indexName ?? string.Format(CultureInfo.InvariantCulture, "{0}{1}_{2}",
                    IndexPrefix, TableName, ColumnName);
            }

            public string TableName { get; private set; }
            public string ColumnName { get; set; }
            public IndexDirection IndexDirection { get; private set; }
            public string IndexName { get; private set; }
        }

        /// <summary>
        /// Logs first and then rolls back. A failed rollback is logged too, and nothing is
        /// rethrown, so callers continue as if the operation had simply done nothing.
        /// </summary>
        void HandleTransactionException(DbTransaction transaction, Exception ex)
        {
            HandleSqlErrors(ex);
            try
            {
                transaction.Rollback();
            }
            catch (SQLiteException e)
            {
                HandleSqlErrors(e);
            }
        }

        /// <summary>
        /// Puts the command text in front of the message when a command is given.
        /// SQLiteErrorCode.Full sets OutOfDiskSpace, and other errors leave it as it is.
        /// </summary>
        private void HandleSqlErrors(Exception ex, DbCommand command = null)
        {
            var errorMessage = command != null ? string.Format(CultureInfo.InvariantCulture, "CommandText: {0} {1}", command.CommandText, ex.Message) : ex.Message;

            var e = ex as SQLiteException;
            if (e != null && e.ErrorCode == (int)SQLiteErrorCode.Full)
            {
                OutOfDiskSpace = true;
            }

            LogError(errorMessage);
        }


        /// <summary>
        /// Returns false after logging an SQLite error instead of throwing. A successful run clears
        /// OutOfDiskSpace.
        /// </summary>
        private bool ExecuteNonQuery(DbCommand command)
        {
            try
            {
                command.ExecuteNonQuery();
                OutOfDiskSpace = false;
                return true;
            }
            catch (SQLiteException ex)
            {
                HandleSqlErrors(ex, command);
            }

            return false;
        }

        /// <summary>
        /// Unlike the other wrappers, this one rethrows, as a StorageReaderException carrying the
        /// SQLite error code. UpdateTableInfoCache catches exactly that type.
        /// </summary>
        private SQLiteDataReader ExecuteReader(SQLiteCommand command)
        {
            try
            {
                return command.ExecuteReader(CommandBehavior.SingleResult);
            }
            catch (SQLiteException e)
            {
                HandleSqlErrors(e, command);
                throw new StorageReaderException("Execute reader failed with error code " + e.ErrorCode, e);
            }
        }

        /// <summary>
        /// Returns null both when the statement fails and when it yields no rows, so callers cannot
        /// tell the two apart.
        /// </summary>
        private object ExecuteScalar(SQLiteCommand command)
        {
            try
            {
                return command.ExecuteScalar();
            }
            catch (SQLiteException ex)
            {
                HandleSqlErrors(ex, command);
            }

            return null;
        }

        /// <summary>
        /// Returns null after logging if the connection cannot create a command.
        /// </summary>
        private DbCommand CreateCommand()
        {
            try
            {
                return Connection.CreateCommand();
            }
            catch (SQLiteException e)
            {
                HandleSqlErrors(e);
            }

            return null;
        }

        protected override void OpenDatabaseConnection()
        {
            if (Connection.State == ConnectionState.Open)
            {
                return;
            }

            var storCreated = false;
            var retrySqlite = false;
            var tryCount = 0;
            do
            {
                try
                {
                    retrySqlite = false;
                    ++tryCount;
                    lock (DatabaseAccessLock)
                    {
                        if (Connection.State != ConnectionState.Open)
                        {
                            storCreated = CreateDatabase();
                            OpenDatabase(true);
                            m_IsWal = IsWal();
                        }
                    }
                }
                catch (SQLiteException e)
                {
                    retrySqlite = true;
                    HandleSqlErrors(e);
                }
            } while (retrySqlite && tryCount < 3);

            if (Connection.State != ConnectionState.Open)
            {
                ThrowStorageException("Failed to open database.");
            }

            if (storCreated)
            {
                FireStorageCreated();
            }
        }

        private void OpenDatabase(bool databaseExists)
        {
            lock (DatabaseAccessLock)
            {
                if (Connection.State == ConnectionState.Open)
                {
                    return;
                }

                Connection.ConnectionString = ConnectionString;
                Connection.Open();

                if (!databaseExists)
                {
                    // A PageSize of 0 means no size was set through IStorage.PageSize, and the
                    // default then is 4096 bytes.
                    var pageSize = PageSize == 0
                                       ? 4096
                                       : PageSize;

                    SetPageSize(pageSize);
                    LogInfo(string.Format(CultureInfo.InvariantCulture, "Creating database with page size {0} bytes.",
                                          GetPageSize()));
                }

                CreateTempStoreDirectory();

                SetIncrementalVacuum();
                SetSynchronous(SynchronousMode.Full);
                SetJournalMode(JournalMode.Wal);

                var journalSize = SQLiteDatabaseConstantsCF.JournalSizeLimitForTarget(GetFreeDiskSpace());
                SetJournalSizeLimit(journalSize);
                SetWalAutoCheckpoint((int)(journalSize / GetPageSize()));

                ClearTempStoreDirectory();
            }
        }

        private void CreateTempStoreDirectory()
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            var tempStoreDir = TempStoreDirectory;

            if (!Directory.Exists(tempStoreDir))
            {
                try
                {
                    Directory.CreateDirectory(tempStoreDir);
                }
                catch (IOException)
                {
                    LogError("Failed to create Temp Store Directory");
                }
            }

            var setTempStoreString = string.Format(CultureInfo.InvariantCulture, TempStorage, tempStoreDir);
            ExecuteScalar(setTempStoreString);
        }

        /// <summary>
        /// Deletes the files and subdirectories inside the temp store directory but keeps the
        /// directory itself. An IOException stops the clean-up and is logged as information.
        /// </summary>
        private void ClearTempStoreDirectory()
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            try
            {
                var tempDir = new DirectoryInfo(TempStoreDirectory);
                foreach (var file in tempDir.GetFiles())
                {
                    file.Delete();
                }

                foreach (var dir in tempDir.GetDirectories())
                {
                    dir.Delete(true);
                }
            }
            catch (IOException e)
            {
                LogInfo(e.Message);
            }
        }

        /// <summary>
        /// Removes the whole temp store directory on WinCE; an IOException is logged as
        /// information.
        /// </summary>
        private void DeleteTempStoreDirectory()
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            try
            {
                var tempDir = TempStoreDirectory;
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
            }
            catch (IOException e)
            {
                LogInfo(e.Message);
            }
        }

        /// <summary>
        /// Example: RootDirectory \Storage and Name Main give \Storage\SQLiteTempStore_Main.
        /// </summary>
        private string TempStoreDirectory
        {
            get
            {
                var tempStoreDir = "SQLiteTempStore_" + Name;
                return Path.Combine(RootDirectory, tempStoreDir);
            }
        }

        /// <summary>
        /// A missing file counts as success, because there is nothing to check.
        /// </summary>
        protected override VerificationResult VerifyDatabase()
        {
            return DatabaseExists() ? VerifyDatabase(true) : VerificationResult.SuccessNoErrors;
        }

        /// <summary>
        /// Repeats only while the result is Locked. It sleeps tryCount times 2000 ms after each
        /// locked attempt, so four locked attempts sleep 2, 4, 6 and 8 seconds before the method
        /// gives up with Locked. The connection is closed after every attempt, so callers must
        /// reopen it.
        /// </summary>
        private VerificationResult VerifyDatabase(bool databaseExists)
        {
            lock (DatabaseAccessLock)
            {
                var result = VerificationResult.Failed;
                var tryCount = 0;
                do
                {
                    try
                    {
                        result = VerificationResult.Failed;
                        OpenDatabase(databaseExists);
                        if (IntegrityCheck())
                        {
                            result = VerificationResult.SuccessNoErrors;
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        // A lock is detected either from the SQLite message text or from a
                        // StorageException wrapping a StorageLockingException, as
                        // ThrowLockingInnerException builds.
                        if (IsLockingException(ex))
                        {
                            result = VerificationResult.Locked;
                        }

                        HandleSqlErrors(ex);
                    }
                    catch (StorageException ex)
                    {
                        if (ex.InnerException is StorageLockingException)
                        {
                            result = VerificationResult.Locked;
                        }

                        HandleSqlErrors(ex);
                    }
                    finally
                    {
                        if (Connection.State != ConnectionState.Closed)
                        {
                            Connection.Close();
                        }
                    }

                    if (result == VerificationResult.Locked)
                    {
                        ++tryCount;
                        LogError("Integrity check locking error");
                        Thread.Sleep(tryCount * 2000);
                    }
                }
                while (result == VerificationResult.Locked && tryCount <= 3);

                if (result != VerificationResult.SuccessNoErrors)
                {
                    LogError("Integrity check failed.");
                }

                return result;
            }
        }

        /// <summary>
        /// Selects the journal file's suffix from the mode found at open, for example Main.db-wal
        /// or Main.db-journal.
        /// </summary>
        private string JournalPostFix
        {
            get
            {
                return m_IsWal ? "-wal" : "-journal";
            }
        }

        /// <summary>
        /// Returns 0 when no journal file exists.
        /// </summary>
        private long JournalFileSize
        {
            get
            {
                var journalPath = string.Format(CultureInfo.InvariantCulture, @"{0}{1}",
                                                FilePath, JournalPostFix);

                if (!FileHelper.Exists(journalPath))
                {
                    return 0;
                }

                return FileHelper.GetFileSize(journalPath);
            }
        }

        private void SetJournalSizeLimit(long size)
        {
            ExecuteScalar("PRAGMA journal_size_limit = " + size);
            var result = ExecuteScalar("PRAGMA journal_size_limit");

            if (Convert.ToInt64(result, CultureInfo.InvariantCulture) != size)
            {
                ThrowStorageException(string.Format(CultureInfo.InvariantCulture,
                    "SetJournalSizeLimit {0} failed.", size));
            }
        }

        /// <summary>
        /// Only used when a new file is created; it has no effect on an existing database.
        /// </summary>
        private int PageSize { get; set; }

        private int GetPageSize()
        {
            var result = ExecuteScalar("PRAGMA page_size");
            return Convert.ToInt32(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// SQLite applies a page size only before the file gets its first content, which is why
        /// OpenDatabase sets it only for a file it has just created. A read-back mismatch throws.
        /// </summary>
        private void SetPageSize(int pageSize)
        {
            ExecuteScalar("PRAGMA page_size = " + pageSize);
            var result = GetPageSize();

            if (result != pageSize)
            {
                ThrowStorageException(string.Format(CultureInfo.InvariantCulture,
                    "SetPageSize {0} failed. It is still {1}.", pageSize, result));
            }
        }

        /// <summary>
        /// Any SQLiteException from the mode change or the empty transaction becomes a
        /// StorageException with an inner StorageLockingException. VerifyDatabase treats such an
        /// exception as Locked.
        /// </summary>
        private void SetExclusiveLockingMode()
        {
            try
            {
                SetLockingMode(LockingMode.Exclusive);

                // Start and commit an empty transaction
                lock (DatabaseAccessLock)
                {
                    using (var transaction = Connection.BeginTransaction())
                    {
                        transaction.Commit();
                    }
                }
            }
            catch (SQLiteException e)
            {
                string message;
                if (IsLockingException(e))
                {
                    message = "SQLiteDatabaseManager needs an exclusive lock, please close all other clients.";
                }
                else
                {
                    message = string.Format(CultureInfo.InvariantCulture, @"Setting exclusive locking mode failed: {0}", e.Message);
                }

                ThrowLockingInnerException(message);
            }
        }

        /// <summary>
        /// Looks only at message text, so both the usual busy message and a locking-protocol
        /// failure count as a lock.
        /// </summary>
        private static bool IsLockingException(SQLiteException ex)
        {
            // ERR_LOCKED_ANOTHER_CONNECTION when it fails to acquire an exclusive lock
            // "Please close all other clients." when it fails to start empty transaction
            return ex.Message.Contains("database is locked") || ex.Message.Contains("locking protocol");
        }

        /// <summary>
        /// When the first check fails, all indexes are rebuilt and the check runs once more; that
        /// second result is returned. An SQLiteException from either step is logged and gives
        /// false.
        /// </summary>
        private bool IntegrityCheck()
        {
            lock (DatabaseAccessLock)
            {
                LogInfo("Integrity check started.");
                OpenDatabaseConnection();

                try
                {
                    if (DoIntegrityCheck())
                    {
                        return true;
                    }

                    LogInfo("Integrity check failed, running reindex.");
                    Reindex();
                    return DoIntegrityCheck();
                }
                catch (SQLiteException e)
                {
                    LogError("Integrity check: " + e.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// ExecuteScalar returns only the first row, which reads "ok" when no problem is found. A
        /// failed query returns null, which converts to an empty string and so gives false.
        /// </summary>
        private bool DoIntegrityCheck()
        {
            // quick check is faster: integrity check vs quick check, 445 vs 231 milliseconds
            var sql = IsWinCE ? "PRAGMA quick_check" : "PRAGMA integrity_check";
            var integrityCheckResponse = Convert.ToString(ExecuteScalar(sql), CultureInfo.InvariantCulture);
            if (string.Compare("ok", integrityCheckResponse,
                StringComparison.OrdinalIgnoreCase) == 0)
            {
                LogInfo("Integrity check finished without errors.");
                return true;
            }

            LogError(sql + " returned " + integrityCheckResponse);
            return false;
        }

        private static bool IsWinCE
        {
            get { return Environment.OSVersion.Platform == PlatformID.WinCE; }
        }

        /// <summary>
        /// Rebuilds every index in the database.
        /// </summary>
        private void Reindex()
        {
            ExecuteScalar("reindex");
        }

        protected override bool SupportsCleanup
        {
            get { return true; }
        }

        /// <summary>
        /// Runs only when the file exists. The connection is replaced and reopened before
        /// vacuuming, and the log reports the difference between total storage size before and
        /// after.
        /// </summary>
        protected override void Cleanup()
        {
            if (!DatabaseExists())
            {
                return;
            }

            lock (DatabaseAccessLock)
            {
                LogInfo("Cleanup started.");
                long before = GetTotalStorageSize();

                CloseConnection();
                OpenDatabaseConnection();
                IncrementalVacuum();

                LogInfo(string.Format(CultureInfo.InvariantCulture, "Cleanup recovered {0} bytes.", before - GetTotalStorageSize()));
            }
        }

        private void IncrementalVacuum()
        {
            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();
                var noFreePages = Convert.ToInt32(ExecuteScalar(FreelistCount), CultureInfo.InvariantCulture);
                if (noFreePages == 0)
                {
                    return;
                }

                using (var command = Connection.CreateCommand())
                {
                    command.CommandText = IncrementalVacuumString;
                    using (var dataReader = command.ExecuteReader())
                    {
                        // We have to read here to execute the command
                        while (dataReader.Read())
                        {
                        }
                    }
                }

                // Dont call CheckDatabaseSizeIfTimeout() since it would empty the Wal journal
            }
        }

        private bool SetIncrementalVacuum()
        {
            ExecuteScalar("PRAGMA auto_vacuum = INCREMENTAL");
            return Convert.ToInt32(ExecuteScalar("PRAGMA auto_vacuum"), CultureInfo.InvariantCulture) == 2;
        }

        private enum LockingMode
        {
            Normal,
            Exclusive
        }

        private void SetLockingMode(LockingMode lockingMode)
        {
            var sqliteLockingMode = GetLockingModeString(lockingMode);
            var result = Convert.ToString(ExecuteScalar("PRAGMA locking_mode = " + sqliteLockingMode),
                                          CultureInfo.InvariantCulture);
            if (string.Compare(sqliteLockingMode, result, StringComparison.OrdinalIgnoreCase) != 0)
            {
                ThrowLockingInnerException(string.Format(CultureInfo.InvariantCulture,
                    "SetLockingMode '{0}' failed.", lockingMode));
            }
        }

        private static string GetLockingModeString(LockingMode lockingMode)
        {
            switch (lockingMode)
            {
                case LockingMode.Normal:
                    return "NORMAL";
                case LockingMode.Exclusive:
                    return "EXCLUSIVE";
                default:
                    return null;
            }
        }

        private enum JournalMode
        {
            Delete, Persist, Memory, Wal
        }

        private void SetJournalMode(JournalMode journalMode)
        {
            var journalModeString = GetJournalModeString(journalMode);
            var result = Convert.ToString(ExecuteScalar("PRAGMA journal_mode = " + journalModeString),
                                          CultureInfo.InvariantCulture);
            if (string.Compare(journalModeString, result, StringComparison.OrdinalIgnoreCase) != 0)
            {
                ThrowStorageException(string.Format(CultureInfo.InvariantCulture,
                    @"SetJournalMode '{0}' failed.", journalModeString));
            }
        }

        private static string GetJournalModeString(JournalMode journalMode)
        {
            switch (journalMode)
            {
                case JournalMode.Delete:
                    return "DELETE";
                case JournalMode.Persist:
                    return "PERSIST";
                case JournalMode.Memory:
                    return "MEMORY";
                case JournalMode.Wal:
                    return "WAL";
                default:
                    return null;
            }
        }

        private bool IsWal()
        {
            var jmString = Convert.ToString(ExecuteScalar(@"PRAGMA journal_mode"), CultureInfo.InvariantCulture);
            return string.Compare("WAL", jmString, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// The read-back page count must equal the requested one, otherwise StorageException is
        /// thrown.
        /// </summary>
        private void SetWalAutoCheckpoint(int pages)
        {
            ExecuteScalar("PRAGMA wal_autocheckpoint = " + pages);
            var result = ExecuteScalar("PRAGMA wal_autocheckpoint");

            if (Convert.ToInt32(result, CultureInfo.InvariantCulture) != pages)
            {
                ThrowStorageException(string.Format(CultureInfo.InvariantCulture,
                    @"SetWalAutoCheckpoint '{0}' failed.", pages));
            }
        }


        private enum SynchronousMode
        {
            Off, Normal, Full
        }

        /// <summary>
        /// SQLite reports synchronous as a number: 0, 1 or 2 are turned back into OFF, NORMAL or
        /// FULL. Any other number becomes an empty string, which never matches, so it throws.
        /// </summary>
        private void SetSynchronous(SynchronousMode synchronousMode)
        {
            var synchronousModeString = GetSynchronousModeString(synchronousMode);
            ExecuteScalar("PRAGMA synchronous = " + synchronousModeString);
            var result = ExecuteScalar("PRAGMA synchronous");

            string newModeString;
            switch (Convert.ToInt32(result, CultureInfo.InvariantCulture))
            {
                case 0:
                    newModeString = GetSynchronousModeString(SynchronousMode.Off);
                    break;
                case 1:
                    newModeString = GetSynchronousModeString(SynchronousMode.Normal);
                    break;
                case 2:
                    newModeString = GetSynchronousModeString(SynchronousMode.Full);
                    break;
                default:
                    newModeString = string.Empty;
                    break;
            }

            if (string.Compare(synchronousModeString, newModeString, StringComparison.OrdinalIgnoreCase) != 0)
            {
                ThrowStorageException(string.Format(CultureInfo.InvariantCulture,
                    @"SetSynchronous '{0}' failed.", synchronousModeString));
            }
        }

        private static string GetSynchronousModeString(SynchronousMode synchronousMode)
        {
            switch (synchronousMode)
            {
                case SynchronousMode.Off:
                    return "OFF";
                case SynchronousMode.Normal:
                    return "NORMAL";
                case SynchronousMode.Full:
                    return "FULL";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The cache is cleared only when the connection was not already closed. A new
        /// SQLiteConnection is always created, so code must not keep a reference to the old
        /// Connection across this call.
        /// </summary>
        private void CloseDatabaseConnection()
        {
            if (Connection.State != ConnectionState.Closed)
            {
                Connection.Close();

                // Make sure we're not caching outdated data.
                m_TableCache.Clear();
            }

            // Needed to release the exclusive lock which Connection.Close does not release
            Connection.Dispose();

            // Connection object cannot be reused again, so we need to create a new one.
            Connection = new SQLiteConnection();
        }

        /// <summary>
        /// Table names compare case-insensitively in the cache, but this column test uses
        /// List.Contains, which is case-sensitive, so "name" does not find a column "Name".
        /// </summary>
        private bool ColumnExists(string tableName, string columnName)
        {
            if (!TableExists(tableName))
            {
                return false;
            }

            VerifyColumnName(columnName);

            return GetColumnNames(tableName).Contains(columnName);
        }

        /// <summary>
        /// The outer and inner exceptions carry the same "Name: message" text. VerifyDatabase and
        /// callers detect the locking case by the inner exception's type.
        /// </summary>
        void ThrowLockingInnerException(string message)
        {
            var messageWithContext = string.Format(CultureInfo.InvariantCulture, @"{0}: {1}", Name, message);
            var inner = new StorageLockingException(messageWithContext);
            throw new StorageException(messageWithContext, inner);
        }

        private void ThrowStorageException(string message)
        {
            var messageWithContext = string.Format(CultureInfo.InvariantCulture, @"{0}: {1}", Name, message);
            throw new StorageException(messageWithContext);
        }

        /// <summary>
        /// Returns true when free pages exceed FragmentedFactor of all pages. Example: 150 free
        /// pages out of 1000 gives 0.15, which is more than 0.1, so true. With 0 of 0 the float
        /// division gives NaN, and the result is false.
        /// </summary>
        private bool DoesDatabaseHaveManyFreePages()
        {
            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();
                var pageCount = Convert.ToInt32(ExecuteScalar(PageCount), CultureInfo.InvariantCulture);

                return Convert.ToInt32(ExecuteScalar(FreelistCount), CultureInfo.InvariantCulture)
                    / (float)pageCount > FragmentedFactor;
            }
        }

        /// <summary>
        /// Removing the key makes the table unknown, so the next TableExists asks sqlite_master
        /// again.
        /// </summary>
        private void RemoveTableFromCache(string tableName)
        {
            lock (DatabaseAccessLock)
            {
                m_TableCache.Remove(tableName);
            }
        }

        /// <summary>
        /// Unlike RemoveTableFromCache, the table stays known to exist; only its schema is reloaded
        /// on next use. A table with no key is left without one.
        /// </summary>
        private void InvalidateTableInfoCache(string tableName)
        {
            lock (DatabaseAccessLock)
            {
                if (m_TableCache.ContainsKey(tableName))
                {
                    m_TableCache[tableName] = null;
                }
            }
        }

        #region Legacy methods

        /// <summary>
        /// Reads the whole table into a DataTable, then sets the primary key and its AutoIncrement
        /// flag from the cached schema. It also builds one column descriptor per cached column,
        /// with its index direction. Returns null when FillTable fails, and the unused DataTable is
        /// disposed.
        /// </summary>
        private StorageDataTable GetTableData(string tableName)
        {
            VerifyTableName(tableName);

            lock (DatabaseAccessLock)
            {
                var columns = new List<IStorageColumnType>();
                OpenDatabaseConnection();

                using (var command = Connection.CreateCommand())
                {
                    var dataTable = new DataTable {Locale = CultureInfo.InvariantCulture};
                    command.CommandText = string.Format(CultureInfo.InvariantCulture, SelectFrom, tableName);

                    if (FillTable(dataTable, (SQLiteCommand)command))
                    {
                        var tableInfo = GetTableInfo(tableName);

                        var primaryKeyColumnInfo = tableInfo.PrimaryKeyColumnInfo;
                        var primaryKeyColumn = string.Empty;
                        if (primaryKeyColumnInfo != null)
                        {
                            primaryKeyColumn = primaryKeyColumnInfo.ColumnName;
                            dataTable.Columns[primaryKeyColumn].AutoIncrement = primaryKeyColumnInfo.IsAutoIncrement;
                            dataTable.PrimaryKey = new[] { dataTable.Columns[primaryKeyColumn] };
                        }

                        foreach (var columnInfo in tableInfo.ColumnInfos)
                        {
                            var column = columnInfo.ColumnName;
                            var type = dataTable.Columns[column].DataType;
                            var indexDirection = columnInfo.IndexDirection;

                            var isPrimaryKeyColumn = !string.IsNullOrEmpty(primaryKeyColumn)
                                                     && primaryKeyColumn == column;
                            var isAutoIncrement = isPrimaryKeyColumn && dataTable.Columns[primaryKeyColumn].AutoIncrement;

                            var columnType = new StorageColumnType(column, type, isPrimaryKeyColumn, isAutoIncrement, indexDirection);
                            columns.Add(columnType);
                        }

                        dataTable.TableName = tableName;

                        return new StorageDataTable{DataTable = dataTable, ColumnTypes = columns};
                    }

                    dataTable.Dispose();

                    return null;
                }
            }
        }

        /// <summary>
        /// Only InvalidOperationException is caught; it is logged and gives false.
        /// </summary>
        private bool FillTable(DataTable dataTable, SQLiteCommand command)
        {
            try
            {
                using (var adapter = new SQLiteDataAdapter(command))
                {
                    adapter.Fill(dataTable);
                }
            }
            catch (InvalidOperationException e)
            {
                LogError("Failed to fill table: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Table creation and row copying share one transaction. A failing CREATE is only logged,
        /// so rows can still go into an existing table. An SQLite error during the row inserts
        /// rolls back and is logged, not rethrown.
        /// </summary>
        private void BulkInsertTableData(StorageDataTable storageDataTable)
        {
            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();

                using (var transaction = Connection.BeginTransaction())
                {
                    try
                    {
                        CreateTableFromDataTable(storageDataTable);
                        BulkInsertFromTable(storageDataTable);

                        transaction.Commit();
                    }
                    catch (SQLiteException e)
                    {
                        HandleTransactionException(transaction, e);
                    }
                }
            }
        }

        /// <summary>
        /// The parameters are created once. Each row then overwrites their values by position,
        /// using the column names returned by SetBulkInsertParameters in the same order as the
        /// VALUES list.
        /// </summary>
        private void BulkInsertFromTable(StorageDataTable storageDataTable)
        {
            var cmText = CreateBulkInsertCommandText(storageDataTable.DataTable.TableName, storageDataTable.ColumnTypes);

            using (var command = Connection.CreateCommand())
            {
                command.CommandText = cmText;

                var cols = SetBulkInsertParameters(command, storageDataTable.ColumnTypes);

                foreach (DataRow dataRow in storageDataTable.DataTable.Rows)
                {
                    for (var i = 0; i < cols.Length; ++i)
                    {
                        command.Parameters[i].Value = dataRow[cols[i]];
                    }

                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Auto-increment columns are skipped to match the command text. The DbType comes from the
        /// .NET type's short name: for example Int32 becomes "INT32", which gives DbType.Int32.
        /// Each parameter is named "@" plus the column name.
        /// </summary>
        private static string[] SetBulkInsertParameters(DbCommand command, IEnumerable<IStorageColumnType> columnTypes)
        {
            IList<string> paramList = new List<string>();

            foreach (var columnType in columnTypes)
            {
                if (columnType.IsAutoIncrement)
                {
                    continue; // Server will generate these values
                }

                var typeName = MapTypeToDbType(columnType.DataType.Name);
                command.Parameters.Add(new SQLiteParameter(ParamPrefix + columnType.Name, typeName));
                paramList.Add(columnType.Name);
            }

            return paramList.ToArray();
        }

        private static string CreateBulkInsertCommandText(string tableName, IEnumerable<IStorageColumnType> columnTypes)
        {
            var builder = new StringBuilder();
            builder.Append(string.Format(CultureInfo.InvariantCulture, InsertInto, tableName));
            builder.Append(@" (");

            foreach (var columnType in columnTypes)
            {
                if (columnType.IsAutoIncrement)
                {
                    continue; // Server will generate these values
                }

                builder.Append(@"[");
                builder.Append(columnType.Name);
                builder.Append(@"], ");
            }
            builder.Remove(builder.Length - 2, 2); // remove comma and space
            builder.Append(@") VALUES (");

            foreach (var columnType in columnTypes)
            {
                if (columnType.IsAutoIncrement)
                {
                    continue; // Server will generate these values
                }

                builder.Append(ParamPrefix);
                builder.Append(columnType.Name);
                builder.Append(@", ");
            }
            builder.Remove(builder.Length - 2, 2); // remove comma and space

            builder.Append(@")");

            return builder.ToString();
        }

        /// <summary>
        /// When ColumnTypes are supplied they decide the indexes; otherwise the indexes come from
        /// the DataTable's primary key. The cache is loaded last, after the indexes exist.
        /// </summary>
        private void CreateTableFromDataTable(StorageDataTable storageDataTable)
        {
            lock (DatabaseAccessLock)
            {
                OpenDatabaseConnection();

                using (var command = CreateCommand())
                {
                    command.CommandText = GetCreateCommandFromDataTable(storageDataTable);
                    ExecuteNonQuery(command);
                }

                var indices = storageDataTable.ColumnTypes != null
                    ? GetIndicesFromColumnTypes(storageDataTable.DataTable.TableName, storageDataTable.ColumnTypes)
                    : GetIndicesFromDataTable(storageDataTable.DataTable);

                CreateIndices(indices);

                /* Forcing update of the cache ensures that
                 * TableExists does not do an additional query. */

                UpdateTableInfoCache(storageDataTable.DataTable.TableName);
            }
        }

        /// <summary>
        /// Only primary-key columns with a non-zero AutoIncrementStep get an index, and the step's
        /// sign sets the direction. For example, a step of -1 gives Descending.
        /// </summary>
        private static IEnumerable<Index> GetIndicesFromDataTable(DataTable dataTable)
        {
            var indices = new List<Index>();

            foreach (DataColumn column in dataTable.Columns)
            {
                if (!ColumnIsPrimaryKey(column, dataTable.PrimaryKey))
                {
                    continue;
                }

                IndexDirection indexDirection;
                if (column.AutoIncrementStep < 0)
                {
                    indexDirection = IndexDirection.Descending;
                }
                else if (column.AutoIncrementStep > 0)
                {
                    indexDirection = IndexDirection.Ascending;
                }
                else
                {
                    continue;
                }

                indices.Add(new Index(dataTable.TableName, column.ColumnName, indexDirection));
            }

            return indices;
        }

        /// <summary>
        /// Every non-key column with a direction other than None gets an index; the primary key
        /// gets none.
        /// </summary>
        private static IEnumerable<Index> GetIndicesFromColumnTypes(string tableName, IEnumerable<IStorageColumnType> columnTypes)
        {
            var indices = new List<Index>();

            foreach (var columnType in columnTypes)
            {
                if (!columnType.IsPrimaryKey && columnType.IndexDirection != IndexDirection.None)
                {
                    indices.Add(new Index(tableName, columnType.Name, columnType.IndexDirection));
                }
            }

            return indices;
        }

        /// <summary>
        /// Where ColumnTypes are supplied, they override each DataColumn's type and can mark a
        /// column as primary key with its own auto-increment flag. Example: Id (long,
        /// auto-increment key) and Name (string) give CREATE TABLE [T] ([Id]  INTEGER PRIMARY KEY,
        /// [Name] nvarchar(255)). ToDictionary throws if two column types share a name.
        /// </summary>
        private string GetCreateCommandFromDataTable(StorageDataTable storageDataTable)
        {
            var tableName = storageDataTable.DataTable.TableName;
            var command = @"CREATE TABLE [" + tableName + @"] (";

            var colNameToColTypeDict = storageDataTable.ColumnTypes != null
                ? storageDataTable.ColumnTypes.ToDictionary(storageColumnType => storageColumnType.Name)
                : null;

            foreach (DataColumn column in storageDataTable.DataTable.Columns)
            {
                var firstPrimarikeySuccessfullyAdded = false;
                var dbType = string.Empty;

                var isPrimaryKeyColumn = ColumnIsPrimaryKey(column, storageDataTable.DataTable.PrimaryKey);
                var isAutoIncrement = column.AutoIncrement;

                Type type;
                if (colNameToColTypeDict != null && colNameToColTypeDict.ContainsKey(column.ColumnName))
                {
                    var columnType = colNameToColTypeDict[column.ColumnName];
                    type = columnType.DataType;
                    if (columnType.IsPrimaryKey)
                    {
                        isPrimaryKeyColumn = true;
                        isAutoIncrement = columnType.IsAutoIncrement;
                    }
                }
                else
                {
                    type = column.DataType;
                }

                dbType = DataTypeMapping(type);
                command = command + @"[" + column.ColumnName + @"] ";

                var primaryKeyBuilder = new StringBuilder();
                if (isPrimaryKeyColumn)
                {
                    if (isAutoIncrement)
                    {
                        if (dbType.Equals("uniqueidentifier"))
                        {
                            // Special case for GUID ROWGUIDCOL is used to follow the MSSQLCE way of doing this
                            primaryKeyBuilder.Append(" ROWGUIDCOL");
                        }
                        else
                        {
                            firstPrimarikeySuccessfullyAdded = true;
                            primaryKeyBuilder.Append(" INTEGER PRIMARY KEY");
                        }
                    }

                    if (!firstPrimarikeySuccessfullyAdded)
                    {
                        primaryKeyBuilder.Append(" NOT NULL PRIMARY KEY");
                    }
                }

                if (!firstPrimarikeySuccessfullyAdded && !string.IsNullOrEmpty(dbType))
                {
                    command = command + dbType;
                }

                if (!string.IsNullOrEmpty(primaryKeyBuilder.ToString()))
                {
                    command = command + primaryKeyBuilder;
                }

                command = command + ", ";
            }

            command = command.TrimEnd(new[] { ',', ' ' });
            command = command + ")";

            return command;
        }

        /// <summary>
        /// Matches columns by exact name against the DataTable's primary key; an empty key array
        /// gives false.
        /// </summary>
        private static bool ColumnIsPrimaryKey(DataColumn column, DataColumn[] primaryKeys)
        {
            return primaryKeys.Any(primaryKey => column.ColumnName == primaryKey.ColumnName);
        }

        #endregion

        #region Explicit Interface Members

        /// <summary>
        /// The interface members below only forward to the private or base members above, and hold
        /// no logic of their own.
        /// </summary>
        string IStorage.Name
        {
            [DebuggerStepThrough]
            get { return Name; }
        }

        long IStorage.Size
        {
            get { return StorageSize; }
        }

        /// <summary>
        /// Raised by FireStorageCreated after OpenDatabaseConnection has created a new file and
        /// opened it.
        /// </summary>
        event EventHandler m_StorageCreated;

        event EventHandler IStorage.Created
        {
            add { m_StorageCreated += value; }
            remove { m_StorageCreated -= value; }
        }

        [DebuggerStepThrough]
        void IStorage.Delete()
        {
            DeleteDatabase();
        }

        [DebuggerStepThrough]
        bool IStorage.Exists()
        {
            return DatabaseExists();
        }

        [DebuggerStepThrough]
        bool IStorage.InternalBackupExists()
        {
            return InternalDatabaseBackupExists();
        }

        [DebuggerStepThrough]
        void IStorage.Open()
        {
            OpenDatabaseConnection();
        }

        [DebuggerStepThrough]
        void IStorage.Close()
        {
            CloseConnection();
        }

        [DebuggerStepThrough]
        public void Backup(string destinationFilePath)
        {
            CopyDatabase(destinationFilePath);
        }

        [DebuggerStepThrough]
        VerificationResult IStorage.Verify()
        {
            return VerifyDatabase();
        }

        bool IStorage.BackupAtStartup
        {
            [DebuggerStepThrough]
            get { return BackupAtStartup; }
        }

        BackupResult IStorage.LatestBackupResult
        {
            [DebuggerStepThrough]
            get { return LatestBackupResult; }
        }

        [DebuggerStepThrough]
        BackupResult IStorage.InternalBackup(bool verifyBeforeBackup)
        {
            return InternalBackup(verifyBeforeBackup);
        }

        [DebuggerStepThrough]
        RestoreBackupResult IStorage.RestoreInternalBackup()
        {
            return RestoreInternalBackup();
        }

        /// <summary>
        /// Repair and upgrade are not supported; the members that would perform them throw
        /// NotImplementedException.
        /// </summary>
        bool IStorage.SupportsRepair
        {
            get { return false; }
        }

        bool IStorage.SupportsCleanup
        {
            get { return SupportsCleanup; }
        }

        void IStorage.Cleanup()
        {
            Cleanup();
        }

        bool IStorage.RepairNeedsRootSpace
        {
            get { throw new NotImplementedException("Respect that SupportsRepair is false"); }
        }

        bool IStorage.Repair()
        {
            throw new NotImplementedException("Respect that SupportsRepair is false");
        }

        bool IStorage.SupportsUpgrade
        {
            get { return false; }
        }

        void IStorage.Upgrade()
        {
            throw new NotImplementedException("Respect that SupportsUpgrade is false");
        }

        bool IStorage.SupportsDisk { get { return true; } }

        ulong IStorage.DiskSize { get { return DiskSize; } set { DiskSize = value; } }

        Func<string, ulong> IStorage.FreeDiskSpaceFunc { get { return FreeDiskSpaceFunc; } set { FreeDiskSpaceFunc = value; } }

        event EventHandler<StorageErrorEventArgs> IStorage.Error
        {
            add { ErrorEventHandler += value; }
            remove { ErrorEventHandler -= value; }
        }

        event EventHandler<StorageErrorRestoredEventArgs> IStorage.ErrorRestored
        {
            add { ErrorRestoredEventHandler += value; }
            remove { ErrorRestoredEventHandler -= value; }
        }

        IStorageScheme IStorage.Scheme
        {
            get { return this; }
        }

        IStorageQuery IStorage.Query
        {
            get { return this; }
        }

        bool IStorage.SupportsSettingPageSize
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Only used when a new database file is created in OpenDatabase.
        /// </summary>
        int IStorage.PageSize
        {
            get { return PageSize; }
            set { PageSize = value; }
        }

        int IStorage.FlushInterval
        {
            get { return 0; }
        }

        [DebuggerStepThrough]
        void IStorageScheme.CreateTable(IStorableItem storableItem)
        {
            CreateTable(storableItem);
        }

        [DebuggerStepThrough]
        void IStorageScheme.RemoveTable(string tableName)
        {
            RemoveTable(tableName);
        }

        [DebuggerStepThrough]
        bool IStorageScheme.RenameTable(string oldTableName, string newTableName)
        {
            return RenameTable(oldTableName, newTableName);
        }

        [DebuggerStepThrough]
        bool IStorageScheme.TableExists(string tableName)
        {
            return TableExists(tableName);
        }

        [DebuggerStepThrough]
        bool IStorageScheme.EnsureTable(IStorableItem storableItem)
        {
            return EnsureTableExists(storableItem);
        }

        [DebuggerStepThrough]
        IEnumerable<string> IStorageScheme.GetTableNames()
        {
            return GetTableNames();
        }

        [DebuggerStepThrough]
        void IStorageScheme.AddColumn(string tableName, string columnName, Type dataType, bool useDefaultValue)
        {
            AddColumn(tableName, columnName, dataType, useDefaultValue);
        }

        [DebuggerStepThrough]
        void IStorageScheme.RemoveColumn(string tableName, string columnName)
        {
            RemoveColumn(tableName, columnName);
        }

        [DebuggerStepThrough]
        void IStorageScheme.RenameColumn(string tableName, string oldColumnName, string newColumnName)
        {
            RenameColumnAndChangeDataType(tableName, oldColumnName, newColumnName);
        }

        [DebuggerStepThrough]
        void IStorageScheme.ChangeColumnDataType(string tableName, string columnName, Type dataType)
        {
            RenameColumnAndChangeDataType(tableName, columnName, columnName, dataType);
        }

        [DebuggerStepThrough]
        bool IStorageScheme.IsColumnDataType(string tableName, string columnName, Type dataType)
        {
            return IsColumnDataType(tableName, columnName, dataType);
        }

        [DebuggerStepThrough]
        IEnumerable<string> IStorageScheme.GetColumnNames(string tableName)
        {
            return GetColumnNames(tableName);
        }

        [DebuggerStepThrough]
        string IStorageScheme.GetPrimaryKeyColumnName(string tableName)
        {
            return GetPrimaryKeyColumnName(tableName);
        }

        [DebuggerStepThrough]
        bool IStorageScheme.HasMatchingTable(IStorableItem storableItem)
        {
            return HasMatchingTable(storableItem);
        }

        [DebuggerStepThrough]
        void IStorageQuery.Insert(params IStorableItem[] storableItems)
        {
            Insert(storableItems);
        }

        /// <summary>
        /// Update forwards the caller's overwrite flag, while Replace always overwrites and passes
        /// items that carry their own keys.
        /// </summary>
        [DebuggerStepThrough]
        void IStorageQuery.Update(IEnumerable<IStorableItem> storableItems, bool overwrite)
        {
            Upsert(overwrite, storableItems.ToArray());
        }

        [DebuggerStepThrough]
        void IStorageQuery.Replace(IEnumerable<IStorableOverwriteItem> storableItems)
        {
            Upsert(true, storableItems.ToArray());
        }

        [DebuggerStepThrough]
        void IStorageQuery.Delete(params IStorableItem[] storableItems)
        {
            Delete(storableItems);
        }

        [DebuggerStepThrough]
        void IStorageQuery.Delete<T>(string tableName, params T[] primaryKeys)
        {
            Delete(tableName, primaryKeys);
        }

        [DebuggerStepThrough]
        void IStorageQuery.Delete(string tableName, WhereExpression whereExpression, int top, IEnumerable<SortColumn> sortColumns)
        {
            Delete(tableName, whereExpression, top, sortColumns);
        }

        /// <summary>
        /// Goes through SelectWithLock, so the callback runs while DatabaseAccessLock is held.
        /// </summary>
        [DebuggerStepThrough]
        T IStorageQuery.Select<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression,
                                        string[] columns, int top, IEnumerable<SortColumn> sortColumns)
        {
            return SelectWithLock(callback, tableName, whereExpression, columns, top, sortColumns);
        }

        int IStorageQuery.MultipleSelectFactor
        {
            get { return 35; }
        }

        [DebuggerStepThrough]
        bool IStorageQuery.Any(string tableName)
        {
            return Any(tableName);
        }

        [DebuggerStepThrough]
        long IStorageQuery.Count(string tableName, WhereExpression whereExpression)
        {
            return Count(tableName, whereExpression);
        }

        T IStorageQuery.MaxValue<T>(string tableName, string columnName, WhereExpression whereExpression)
        {
            return GetMinMaxValue<T>(tableName, columnName, true, whereExpression);
        }

        T IStorageQuery.MinValue<T>(string tableName, string columnName, WhereExpression whereExpression)
        {
            return GetMinMaxValue<T>(tableName, columnName, false, whereExpression);
        }

        T IStorageQuery.SelectQuery<T>(Func<IDataReader, T> factory, string query)
        {
            return Query(factory, query);
        }

        StorageDataTable IDatabaseManagerLegacy.GetTableData(string tableName)
        {
            return GetTableData(tableName);
        }

        void IDatabaseManagerLegacy.BulkInsertTableData(StorageDataTable storageDataTable)
        {
            BulkInsertTableData(storageDataTable);
        }

        IDbDataAdapter IDatabaseManagerLegacy.CreateDataAdapter()
        {
            return CreateDataAdapter();
        }

        [DebuggerStepThrough]
        void IDatabaseManagerLegacy.ClearTable(string tableName)
        {
            ClearTable(tableName);
        }

        /// <summary>
        /// Forwards to ClearTableAndResetConnection, which deletes the rows and then replaces and
        /// reopens the connection.
        /// </summary>
        [DebuggerStepThrough]
        void IDatabaseManagerLegacy.ClearTableAndResetPrimaryKey(string tableName)
        {
            ClearTableAndResetConnection(tableName);
        }

        [DebuggerStepThrough]
        T IDatabaseManagerLegacy.SelectWithoutDotNetLock<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression,
                                        string[] columns, int top, IEnumerable<SortColumn> sortColumns)
        {
            return Select(callback, tableName, whereExpression, columns, top, sortColumns);
        }

        /// <summary>
        /// The queued action receives this storage as its IStorageQuery.
        /// </summary>
        [DebuggerStepThrough]
        void IEnqueuedStorageOperations.EnqueueAsync(Action<IStorageQuery> actionToDo, Action actionWhenDone)
        {
            ActionConsumer.Enqueue(() => actionToDo(this), actionWhenDone, false);
        }

        [DebuggerStepThrough]
        void IEnqueuedStorageOperations.EnqueueSync(Action<IStorageQuery> actionToDo)
        {
            ActionConsumer.EnqueueSync(() => actionToDo(this));
        }

        int IEnqueuedStorageOperations.Count
        {
            [DebuggerStepThrough]
            get { return ActionConsumer.Count; }
        }

        string ILocallyHostedStorage.FileName
        {
            get { return FileName; }
        }

        string ILocallyHostedStorage.FileExtension
        {
            get { return FileExtension; }
        }

        string ILocallyHostedStorage.RootDirectory
        {
            get { return RootDirectory; }
        }

        /// <summary>
        /// Comes from the constants class, not from the BakFileExtension value set in the
        /// constructor.
        /// </summary>
        string ILocallyHostedStorage.BackupFileExtension
        {
            get { return SQLiteDatabaseConstantsCF.BakFileExtension; }
        }

        [DebuggerStepThrough]
        RestoreBackupResult IStorage.RestoreBackup(string sourceLocationAndName)
        {
            return RestoreBackup(sourceLocationAndName);
        }

        #endregion
    }
}
