using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Data.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface provides access to the SQL CE database.
    /// </summary>
    public interface IDatabaseManager
    {
        /// <summary>
        /// Gets a list of items of the specified type from the table described in the specified database item.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="queryInfo">The query information.</param>
        /// <param name="factory">The factory used to create items from a <see cref="IDataRecord"/>.</param>
        /// <returns>The items as a list or null.</returns>
        IList<T> GetItems<T>(QueryInfo queryInfo, IDataRecordToObjectFactory<T> factory);
        /// <summary>
        /// Gets the log items.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="queryInfo">The item.</param>
        /// <param name="factory">The factory used to create items from a <see cref="IDataRecord"/>.</param>
        /// <param name="ticksPerPixel">The ticks per pixel.</param>
        Dictionary<ILogItem, List<ILogData>> GetLogItems<T>(QueryInfo queryInfo, IDataRecordToObjectFactory<T> factory, long ticksPerPixel);
        /// <summary>
        /// Gets the log items.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="factory">The <see cref="IDataRecordToObjectFactory&lt;T&gt;"/>.</param>
        /// <param name="ticksPerPixel">The ticks per pixel.</param>
        Dictionary<ILogItem, List<ILogData>> GetLogItems<T>(DateTime from, DateTime to, string tableName, IDataRecordToObjectFactory<T> factory, long ticksPerPixel);

        /// <summary>
        /// Occurs when a rebind is needed, for example when a table has been added.
        /// </summary>
        event EventHandler RebindNeeded;

        /// <summary>
        /// Checks if the table exists.
        /// </summary>
        /// <param name="databaseItem">The database item.</param>
        /// <returns>True if it exists</returns>
        bool TableExists(IDatabaseItem databaseItem);

        /// <summary>
        /// Releases the open connection held by the manager.
        /// </summary>
        void CloseConnection();
        /// <summary>
        /// Fills the caller's list in place; sqlWhereExpression filters the rows.
        /// </summary>
        void GetItems(IDatabaseItem item, System.Collections.IList list, string sqlWhereExpression);
        BindingList<T> GetList<T>(IDatabaseItem databaseItem) where T : IDatabaseItem;
        System.ComponentModel.IBindingList GetList(IDatabaseItem item);
        IDataReader GetResultSet(IDatabaseItem item);
        /// <summary>
        /// Returns the connection used to fill resultSet; the result set depends on that
        /// connection, so it must stay open while the set is in use.
        /// </summary>
        SqlCeConnection FillResultSet(IDatabaseItem item, ref SqlCeResultSet resultSet);
        List<string> GetFieldNames(IDatabaseItem databaseItem);
        List<string> GetColumns(IDatabaseItem databaseItem);
        /// <summary>
        /// The overload without a type leaves the column type up to the implementation.
        /// </summary>
        void AddColumn(string tableName, string columnName);
        void AddColumn(string tableName, string columnName, Type dataType);
        void RemoveColumn(string tableName, string columnName);
        void RenameColumn(string tableName, string oldColumnName, string newColumnName);
        void RenameColumn(string tableName, string oldColumnName, string newColumnName, Type dataType);
        /// <summary>
        /// Changes a column's type; the existing values must convert to the new type.
        /// </summary>
        void ChangeColumnDataType(string tableName, string columnName, Type newDataType);
        bool IsColumnDataType(string tableName, string columnName, Type dataType);
        void CreateTable(IDatabaseItem item);
        /// <summary>
        /// Returns false when the rename does not succeed.
        /// </summary>
        bool RenameTable(string oldTableName, string newTableName);
        void RemoveTable(IDatabaseItem item);
        void RemoveTable(string tableName);
        void Insert(IDatabaseItem item);
        /// <summary>
        /// These overloads take and return a command, so one prepared command can be reused for
        /// several items.
        /// </summary>
        SqlCeCommand Insert(SqlCeCommand sqlCeCommand, IDatabaseItem databaseItem);
        void Update(IDatabaseItem item);
        void Update(IList<IDatabaseItem> items);
        SqlCeCommand Update(SqlCeCommand sqlCeCommand, IDatabaseItem databaseItem, object key);
        bool Delete(IDatabaseItem item);
        /// <summary>
        /// Deletes the first row in the given sort order, for example the oldest sample when sorted
        /// ascending.
        /// </summary>
        bool DeleteFirstItem(IDatabaseItem item, string sortColumn, ListSortDirection sortDirection);
        int GetNumberOfRows(IDatabaseItem item);
        int GetNumberOfRows(string tableName);
        int GetNumberOfRows(string tableName, string whereClause);
        void SaveDatabase();
        /// <summary>
        /// Deletes every row of the table for which the predicate returns true.
        /// </summary>
        void Delete(string tableName, Func<IDataRecord, bool> predicate);
        bool Delete(IDatabaseItem databaseItem, string sortColumn);
        /// <summary>
        /// itemsToSave keeps that many rows in sort order and deletes the rest; with 100 rows and
        /// itemsToSave 80, 20 rows are deleted.
        /// </summary>
        bool Delete(IDatabaseItem databaseItem, string sortColumn, int itemsToSave);
        bool Delete(IDatabaseItem databaseItem, string sortColumn, int itemsToSave, string whereClause);
        bool Delete(IDatabaseItem databaseItem, string sortColumn, string whereClause);
        bool Delete(IList<IDatabaseItem> databaseItems);
        bool Delete(QueryInfo queryInfo, int itemsToSave);
        string ConnectionString { get; }
        string DatabaseName { get; set; }
        string DatabaseFilePathName { get; set; }
        void CreateDatabase();
        /// <summary>
        /// Schema and data versions are exposed read-only; the manager itself controls them.
        /// </summary>
        long SchemaVersion { get; }
        long DataVersion { get; }
        object GetMaxValueInColumn(string tableName, string columnName);
        /// <summary>
        /// Tells whether the table has a row whose primary key is one.
        /// </summary>
        bool PrimaryKeyOneExist(String tableName);
        object GetPrimaryKeyValueForNewestSample(string tableName);
        object GetPrimaryKeyValueForNewestSample(string tableName, string columnName);
        /// <summary>
        /// Empties the table and starts primary key numbering again.
        /// </summary>
        void ClearTableAndResetPrimaryKey(string tableName);
        /// <summary>
        /// Returns a bool reporting the outcome, unlike CreateTable, which returns nothing.
        /// </summary>
        bool EnsureTableExists(IDatabaseItem databaseItem);
        bool DatabaseItemMatchTable(IDatabaseItem databaseItem);
    }
}
