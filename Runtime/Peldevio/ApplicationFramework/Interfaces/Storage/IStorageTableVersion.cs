using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// The version of a storage table: its schema version and the versions of its data at design time
    /// and at run time, stored as a row of the system table of versions.
    /// </summary>
    public interface IStorageTableVersion : IStorableItem
    {
        string StorageTableName { get; set; }

        /// <summary>
        /// Gets or sets the id of the table; null for a table known by its name only.
        /// </summary>
        Guid? Guid { get; set; }

        long SchemaVersion { get; set; }

        long DataVersionDesignTime { get; set; }

        long DataVersionRunTime { get; set; }

        IEnumerable<IStorageColumnType> StorageColumnTypes { get; }
    }
}
