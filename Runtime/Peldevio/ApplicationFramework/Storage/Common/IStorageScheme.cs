using System;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Query;

namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Defines operations on the schema of a storage.
	/// </summary>
	public interface IStorageScheme
	{
		#region Table Operations

		/// <summary>
		/// Performs any initialization necessary for the database table at once.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		void CreateTable( IStorableItem item );

		/// <summary>
		/// Ensures the table is in the database and has the proper schema.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		bool EnsureTable( IStorableItem item );

		/// <summary>
		/// Determines whether the specified table exists.
		/// </summary>
		/// <param name="tableName">The table name.</param>
		/// <returns>
		/// 	<c>true</c> if the specified table name exists; otherwise, <c>false</c>.
		/// </returns>
		[EditorBrowsable( EditorBrowsableState.Always )]
		bool TableExists( string tableName );

		/// <summary>
		/// Determines whether the specified object has a correctly configured matching table.
		/// </summary>
		/// <remarks>
		/// If the object does not have a table associated yet, the method will still return true;
		/// </remarks>
		[EditorBrowsable( EditorBrowsableState.Always )]
		bool HasMatchingTable( IStorableItem item );

		/// <summary>
		/// Removes the specified table.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Always )]
		void RemoveTable( string tableName );

		/// <summary>
		/// Renames the table.
		/// </summary>
		/// <param name="oldTableName">Old name of the table.</param>
		/// <param name="newTableName">New name of the table.</param>
		/// <returns>True if successful.</returns>
		[EditorBrowsable( EditorBrowsableState.Always )]
		bool RenameTable( string oldTableName, string newTableName );

		/// <summary>
		/// Gets all tables in the database.
		/// </summary>
		/// <returns>The table names.</returns>
		[EditorBrowsable( EditorBrowsableState.Always )]
		IEnumerable<string> GetTableNames();

		/// <summary>
		/// Adds a new column to the table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="useDefaultValue">if set to <c>True</c>, the new column should
        /// be initialized with the default value for the specified datatype.</param>
        void AddColumn(string tableName, string columnName, Type dataType, bool useDefaultValue = true);

		/// <summary>
		/// Removes a column from a table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="columnName">Name of the column.</param>
		void RemoveColumn( string tableName, string columnName );

		/// <summary>
		/// Renames the column in a table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="oldColumnName">Old name of the column.</param>
		/// <param name="newColumnName">New name of the column.</param>
		void RenameColumn( string tableName, string oldColumnName, string newColumnName );

		/// <summary>
		/// Changes a collumn datatype within the table to a new data type.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="columnName">Name of the column.</param>
		/// <param name="newDataType">The new Type of the data that will be in the column.</param>
		/// <remarks>This will erase all existing data in the column if any and
		/// use the type's defined default value.</remarks>
		void ChangeColumnDataType( string tableName, string columnName, Type newDataType );

		/// <summary>
		/// Is the table column the specified datatype?
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="columnName">Name of the column.</param>
		/// <param name="dataType">The datatype of the column to test.</param>
		/// <returns><c>True</c> if the column is the specified datatype.</returns>
		bool IsColumnDataType( string tableName, string columnName, Type dataType );

		/// <summary>
		/// Gets the column names in the specified table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <returns>The column names.</returns>
		IEnumerable<string> GetColumnNames( string tableName );

		/// <summary>
		/// Gets the name of the primary key column in the specified table.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		string GetPrimaryKeyColumnName( string tableName );

		#endregion
	}
}
