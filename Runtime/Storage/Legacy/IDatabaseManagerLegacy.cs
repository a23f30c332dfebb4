using System;
using System.Collections.Generic;
using System.Data;
using Storage.Common;
using Storage.Query;

namespace Storage.Legacy
{
    /// <summary>
    /// Interface for database query methods
    /// </summary>
    public interface IDatabaseManagerLegacy
    {
        /// <summary>
        /// Clear the table
        /// </summary>
        /// <param name="tableName">the table</param>
        void ClearTable(string tableName);

        /// <summary>
        /// Clear table and reset the primary key
        /// </summary>
        /// <param name="tableName">the table</param>
        void ClearTableAndResetPrimaryKey(string tableName);

        /// <summary>
        /// Get all data from a table
        /// </summary>
        /// <param name="tableName">the column name</param>
        /// <returns>the data</returns>
        StorageDataTable GetTableData(string tableName);

        /// <summary>
        /// Bulk insert data rows
        /// </summary>
        /// <param name="storageDataTable">the data</param>
        void BulkInsertTableData(StorageDataTable storageDataTable);

        /// <summary>
        /// Create a data adapter for query
        /// </summary>
        /// <returns>the data adapter</returns>
        IDbDataAdapter CreateDataAdapter();

        /// <summary>
        /// Execute a Select statement in the database, without locking access to the database.
        /// This way Select can return data by calling itself - which it shouldn't - but still wont lock the database when inserting a table while iterating one.
        /// <remarks>SqLite  can handle locking by itself, but Firebird 2.1 needed the following behavior..</remarks>
        /// </summary>
        /// <typeparam name="T">Type to cast results into</typeparam>
        /// <param name="callback">parser callback with data reader. NOTE: the dataReader is only valid in the callback, thus copy its content if its needed later. Caller disposes reader afterwards</param>
        /// <param name="tableName">the database table name to read from</param>
        /// <param name="whereExpression">optional WHERE expression</param>
        /// <param name="columns">optional columns to return (id'entifiers will be checked)</param>
        /// <param name="top">top to return</param>
        /// <param name="sortColumns">optional sort columns to return. (id'entifiers will be checked).</param>
        /// <returns></returns>
        T SelectWithoutDotNetLock<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression = null, string[] columns = null, int top = 0, IEnumerable<SortColumn> sortColumns = null);
    }
}
