using System;
using System.Collections.Generic;
using System.Data;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;

namespace Peldevio.ApplicationFramework.Storage.Legacy
{
	/// <summary>
	/// Defines legacy table-level database operations.
	/// </summary>
	public interface IDatabaseManagerLegacy
	{
		/// <summary>
		/// Deletes all rows in a table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		void ClearTable(string tableName);

		/// <summary>
		/// Deletes all rows in a table and resets the next primary key.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		void ClearTableAndResetPrimaryKey(string tableName);

		/// <summary>
		/// Returns all of the items in the specified table.
		/// </summary>
		/// <param name="tableName">The table to get the data from.</param>
		StorageDataTable GetTableData(string tableName);

		/// <summary>
		/// Inserts the rows of the storage data table.
		/// </summary>
		/// <param name="storageDataTable">The storage data table.</param>
		void BulkInsertTableData(StorageDataTable storageDataTable);

		/// <summary>
		/// Creates the data adapter.
		/// </summary>
		IDbDataAdapter CreateDataAdapter();

		T SelectWithoutDotNetLock<T>(Func<IDataReader, T> callback, string tableName, WhereExpression whereExpression = null,
			string[] columns = null, int top = 0, IEnumerable<SortColumn> sortColumns = null);
	}
}
