using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Storage.Common
{
    /// <summary>
    /// Storage scheme containing generic parts of tables
    /// </summary>
    public interface IStorageScheme
    {
        /// <summary>
        /// Create table, overwrites
        /// </summary>
        /// <param name="item">The storable item</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void CreateTable(IStorableItem item);

        /// <summary>
        /// Adds an item and its columns to the storage, but does not write/overwrite existing columns, thus removing data
        /// </summary>
        /// <param name="item">The storage item</param>
        /// <returns>was table actually created or ensured</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool EnsureTable(IStorableItem item);

        /// <summary>
        /// checks if the table exist in the database
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <returns>exists or not</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool TableExists(string tableName);

        /// <summary>
        /// checks if the table structure of the item (non-existing items will be ignored) matches the one in the database.
        /// </summary>
        /// <param name="item">the item</param>
        /// <returns>if they match</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool HasMatchingTable(IStorableItem item);

        /// <summary>
        /// removes a table from the database
        /// </summary>
        /// <param name="tableName">the name of the table to remove table, which includes all its data</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void RemoveTable(string tableName);

        /// <summary>
        /// renames an existing table
        /// </summary>
        /// <param name="oldTableName">the old table name</param>
        /// <param name="newTableName">the new table name</param>
        /// <returns>if the table was renamed</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool RenameTable(string oldTableName, string newTableName);

        /// <summary>
        /// retrieve all the table names of the storage 
        /// </summary>
        /// <returns>the table names</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        IEnumerable<string> GetTableNames();

        /// <summary>
        /// add a new table column to a table
        /// </summary>
        /// <param name="tableName">the table's name</param>
        /// <param name="columnName">the name of the column name to add</param>
        /// <param name="dataType">the .Net type that needs to be assigned</param>
        /// <param name="useDefaultValue">if the data type should be initialized to their default value or a default value of the column name type</param>
        void AddColumn(string tableName, string columnName, Type dataType, bool useDefaultValue = true);

        /// <summary>
        /// remove a table column from a table
        /// </summary>
        /// <param name="tableName">the table's name</param>
        /// <param name="columnName">the name of the column name to remove</param>
        void RemoveColumn(string tableName, string columnName);

        /// <summary>
        /// rename a table column 
        /// </summary>
        /// <param name="tableName">the table's name</param>
        /// <param name="oldColumnName">the old column name</param>
        /// <param name="newColumnName">the new column name</param>
        void RenameColumn(string tableName, string oldColumnName, string newColumnName);

        /// <summary>
        /// change the data type of a column. 
        /// </summary>
        /// <param name="tableName">the table's name</param>
        /// <param name="columnName">the name of the column to change its data type</param>
        /// <param name="newDataType">the new .Net data type</param>
        void ChangeColumnDataType(string tableName, string columnName, Type newDataType);

        /// <summary>
        /// check if the database column data type is conform the requested data type
        /// </summary>
        /// <param name="tableName">the table's name</param>
        /// <param name="columnName">the name of the column to check the data type</param>
        /// <param name="dataType">the non-database data type</param>
        /// <returns>if the column has the data type</returns>
        bool IsColumnDataType(string tableName, string columnName, Type dataType);

        /// <summary>
        /// return the column names of the table
        /// </summary>
        /// <param name="tableName">the table</param>
        /// <returns>the available column names</returns>
        IEnumerable<string> GetColumnNames(string tableName);

        /// <summary>
        /// get the primary key
        /// </summary>
        /// <param name="tableName">the name of the table to retrieve the primary key for</param>
        /// <returns>the column name, or null if not defined for the table.</returns>
        string GetPrimaryKeyColumnName(string tableName);
    }
}
