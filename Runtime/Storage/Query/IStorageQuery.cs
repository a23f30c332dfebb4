using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Storage.Common;

namespace Storage.Query
{
    /// <summary>
    /// Storage query
    /// </summary>
    public interface IStorageQuery
    {
        /// <summary>
        /// insert rows into the database table
        /// </summary>
        /// <param name="items">the storage items to insert</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Insert(params IStorableItem[] items);

        /// <summary>
        /// update item(s) in the database
        /// </summary>
        /// <param name="items">the items to use</param>
        /// <param name="overwrite">if complete item is overwritten or only selected columns (false)</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Update(IEnumerable<IStorableItem> items, bool overwrite = true);

        /// <summary>
        /// Replace in database
        /// </summary>
        /// <param name="items">the items</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Replace(IEnumerable<IStorableOverwriteItem> items);

        /// <summary>
        /// Delete the rows from a database by their primary key
        /// </summary>
        /// <param name="items">the item(s) to delete</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete(params IStorableItem[] items);

        /// <summary>
        /// delete by primary key from database
        /// </summary>
        /// <typeparam name="T">type of primary key</typeparam>
        /// <param name="tableName">the name of the table</param>
        /// <param name="primaryKeys">the item(s) to delete</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete<T>(string tableName, params T[] primaryKeys);

        /// <summary>
        /// delete by primary key from database
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <param name="whereExpression">criteria expression</param>
        /// <param name="top">select top .. (0 = all)</param>
        /// <param name="sortColumns">sort on </param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        void Delete(string tableName, WhereExpression whereExpression = null, int top = 0, IEnumerable<SortColumn> sortColumns = null);


        /// <summary>
        /// Read from the database table
        /// </summary>
        /// <typeparam name="T">Type to cast results into</typeparam>
        /// <param name="callback">parser callback with data reader. NOTE: the dataReader is only valid in the callback, thus copy its content if its needed later. Caller disposes reader afterwards</param>
        /// <param name="tableName">the database table name to read from</param>
        /// <param name="whereExpression">optional WHERE expression</param>
        /// <param name="columns">optional columns to return (id'entifiers will be checked)</param>
        /// <param name="top">top to return</param>
        /// <param name="sortColumns">optional sort columns to return. (id'entifiers will be checked).</param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        T Select<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression = null, string[] columns = null, int top = 0, IEnumerable<SortColumn> sortColumns = null);


        /// <summary>
        /// query the database 
        /// </summary>
        /// <typeparam name="T">Type to cast results into</typeparam>
        /// <param name="callback">parser callback with data reader. NOTE: the dataReader is only valid in the callback, thus copy its content if its needed later. Caller disposes reader afterwards</param>
        /// <param name="query">the database query to perform</param>
        /// <returns></returns>
        T SelectQuery<T>(Func<IDataReader, T> callback, string query);


        /// <summary>
        /// the factor used in multiple selects (like SELECT * FROM tablename a, tablename b WHERE )
        /// This factor is used when checking migration items.
        /// </summary>
        int MultipleSelectFactor { get; }

        /// <summary>
        /// Check if the table is empty
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <returns>if the table is empty or not</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool Any(string tableName);

        /// <summary>
        /// Get  the count of the table, with optional where expression
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <param name="whereExpression">the where expression</param>
        /// <returns>the count</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        long Count(string tableName, WhereExpression whereExpression = null);


        /// <summary>
        /// Get  the maximum value of the table, with optional where expression
        /// </summary>
        /// <typeparam name="T">Type to cast results into</typeparam>
        /// <param name="tableName">the name of the table</param>
        /// <param name="columnName">the name of the column to search the max value in</param>
        /// <param name="whereExpression">the where expression</param>
        /// <returns>the maximum value</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        T MaxValue<T>(string tableName, string columnName, WhereExpression whereExpression = null);

        /// <summary>
        /// Get  the maximum value of the table, with optional where expression
        /// </summary>
        /// <typeparam name="T">Type to cast results into</typeparam>
        /// <param name="tableName">the name of the table</param>
        /// <param name="columnName">the name of the column to search the min value in</param>
        /// <param name="whereExpression">the where expression</param>
        /// <returns>the minimum value</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        T MinValue<T>(string tableName, string columnName, WhereExpression whereExpression = null);
    }
}
