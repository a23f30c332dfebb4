/*
 * Models one row of the table-version system table: a stored table's name, optional GUID, schema
 * version and design-time and run-time data versions. Properties marked StoragePersist describe
 * the stored values. IStorableItem points the row at the PELDEVIO_SYSTEM_TABLE_VERSIONS table and
 * uses the table name as its key. Create rebuilds rows from a data reader by column position.
 * Column types have no StoragePersist attribute and are not read back by Create.
 */
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Storage.SystemTable
{
    public sealed class StorageTableVersion : IStorageTableVersion, IStorableItem
    {
        public const string TableVersionTableName = "PELDEVIO_SYSTEM_TABLE_VERSIONS";

        public StorageTableVersion()
        {
        }

        public StorageTableVersion(string storageTableName, Guid? guid, long schemaVersion, long dataVersionDesignTime, long dataVersionRunTime = 0, IEnumerable<IStorageColumnType> storageColumnTypes = null)
        {
            Guid = guid;
            StorageTableName = storageTableName;
            SchemaVersion = schemaVersion;
            if (storageColumnTypes != null)
                StorageColumnTypes = storageColumnTypes.Cast<StorageColumnType>().ToList();
            DataVersionDesignTime = dataVersionDesignTime;
            DataVersionRunTime = dataVersionRunTime;
        }

        [StoragePersist(true)]
        public string StorageTableName { get; set; }

        public Guid? Guid { get; set; }

        /// <summary>
        /// The GUID has no StoragePersist attribute itself, so it is carried as this text form,
        /// which is null when Guid is null.
        /// </summary>
        [StoragePersist]
        public string GuidString => Guid?.ToString();

        [DefaultValue(0)]
        [StoragePersist]
        public long SchemaVersion { get; set; }

        [DefaultValue(0)]
        [StoragePersist]
        public long DataVersionDesignTime { get; set; }

        [DefaultValue(0)]
        [StoragePersist]
        public long DataVersionRunTime { get; set; }

        public List<StorageColumnType> StorageColumnTypes { get; set; }

        string IStorableItem.TableName => TableVersionTableName;

        object IStorableItem.PrimaryKey => PrimaryKey;

        /// <summary>
        /// Rows are keyed by table name rather than by GUID.
        /// </summary>
        private object PrimaryKey => StorageTableName;

        string IStorageTableVersion.StorageTableName
        {
            get
            {
                return StorageTableName;
            }

            set
            {
                StorageTableName = value;
            }
        }

        long IStorageTableVersion.SchemaVersion {
            get
            {
                return SchemaVersion;
            }

            set
            {
                SchemaVersion = value;
            }
        }

        long IStorageTableVersion.DataVersionDesignTime {
            get
            {
                return DataVersionDesignTime;
            }

            set
            {
                DataVersionDesignTime = value;
            }
        }

        long IStorageTableVersion.DataVersionRunTime {
            get
            {
                return DataVersionRunTime;
            }

            set
            {
                DataVersionRunTime = value;
            }
        }

        /// <summary>
        /// Builds a fresh list on each read, or returns null when no column types were set.
        /// </summary>
        IEnumerable<IStorageColumnType> IStorageTableVersion.StorageColumnTypes => StorageColumnTypes?.Cast<IStorageColumnType>().ToList();

        public static IEnumerable<StorageTableVersion> Create(IDataReader reader)
        {
            var guidString = string.Empty;
            long schemaVersion;
            long dataTime;
            long runTime;
            Guid? guid;
            var returnValue = new List<StorageTableVersion>();
            // Consumes every remaining row and leaves the reader open, so the caller owns closing
            // it.
            while (reader.Read())
            {
                // Ordinals must follow the order name, GUID, schema version, design-time version,
                // run-time version. A DBNull GUID converts to an empty string here, while a DBNull
                // in any version column makes Convert.ToInt64 throw.
                var tableName = Convert.ToString(reader[0], CultureInfo.InvariantCulture);
                guidString = Convert.ToString(reader[1], CultureInfo.InvariantCulture);
                schemaVersion = Convert.ToInt64(reader[2], CultureInfo.InvariantCulture);
                dataTime = Convert.ToInt64(reader[3], CultureInfo.InvariantCulture);
                runTime = Convert.ToInt64(reader[4], CultureInfo.InvariantCulture);

                // Reset for each row so a row without a GUID does not inherit the previous row's
                // value.
                Guid? storedGuid = null;

                if (!string.IsNullOrEmpty(guidString))
                {
                    // Malformed GUID text throws FormatException and abandons the whole read.
                    guid = new Guid(guidString);
                    storedGuid = guid;
                }
                
                // No column types are passed, so every returned version has a null
                // StorageColumnTypes.
                returnValue.Add(new StorageTableVersion(tableName, storedGuid, schemaVersion, dataTime, runTime));
            }

            return returnValue;
        }
    }
}
