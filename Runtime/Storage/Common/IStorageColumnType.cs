using System;

namespace Storage.Common
{
    /// <summary>
    /// Column type to use when creating a table in the database.
    /// </summary>
    public interface IStorageColumnType
    {
        /// <summary>
        /// Column name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The .Net datatype
        /// </summary>
        Type DataType { get; set; }

        /// <summary>
        /// The provider sql data type
        /// </summary>
        string TypeName{ get; set; }

        /// <summary>
        /// If this is the primary key
        /// </summary>
        bool IsPrimaryKey { get; set; }

        /// <summary>
        /// If it is auto incrementing (by the database)
        /// </summary>
        bool IsAutoIncrement { get; set; }

        /// <summary>
        /// If it will need an index in ascending or descending order.
        /// When None, no index will be created for that column.
        /// </summary>
        IndexDirection IndexDirection { get; set; }
    }
}
