using System;
using System.Collections.Generic;

namespace Transfer.Validation.StorageTable
{
    /// <summary>
    /// The versions of a storage table: its schema and the versions of its data at design time and at run time.
    /// </summary>
    public interface IStorageTableVersion
    {
        string Name { get; set; }

        /// <summary>
        /// The id of the table; null for a table known by its name only.
        /// </summary>
        Guid? Guid { get; set; }

        long SchemaVersionNumber { get; set; }

        long DesignDataVersion { get; set; }

        long RunDataVersion { get; set; }

        IEnumerable<IStorageColumnDescriptor> ColumnDescriptors { get; }
    }
}
