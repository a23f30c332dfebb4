/*
 * Describes one storage table: its name, an optional Guid, schema, design-time and run-time
 * version numbers, plus column types. Explicit interface members expose the same values under the
 * names that IStorageTableVersion and IStorageTableDescriptor use, which is what
 * StorageTableVersionComparer reads, and StorageIndex attributes flag the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Transfer.Validation.StorageTable;

namespace Transfer.Validation.StorageTable
{
    public sealed class StorageTableVersion : IStorageTableVersion, IStorageTableDescriptor
    {
        public const string TableVersionTableName = "PELDEVIO_SYSTEM_TABLE_VERSIONS";
        
        /// <summary>
        /// Starts empty rather than null, so a default-constructed record has a comparable name.
        /// </summary>
        private string _storageTableName = string.Empty;

        public StorageTableVersion()
        {
        }

        public StorageTableVersion(string storageTableName, Guid? guid, long schemaVersion, long dataVersionDesignTime,
            long dataVersionRunTime = 0, IEnumerable<StorageColumnType> storageColumnTypes = null)
        {
            Guid = guid;
            StorageTableName = storageTableName;
            SchemaVersion = schemaVersion;
            DataVersionDesignTime = dataVersionDesignTime;
            DataVersionRunTime = dataVersionRunTime;

            if (storageColumnTypes != null)
            {
                // Copies into a new list; when the argument is null, StorageColumnTypes stays null
                // and reading ColumnDescriptors throws.
                StorageColumnTypes = storageColumnTypes.Cast<StorageColumnType>().ToList();
            }
        }

        /// <summary>
        /// Per StorageIndexAttribute this sets IsIndex, not IsPrimaryKey; the bare form on the
        /// other properties sets neither.
        /// </summary>
        [StorageIndex(true)]
        public string StorageTableName
        {
            get { return _storageTableName; }
            set { _storageTableName = value; }
        }

        public Guid? Guid { get; set; }

        [StorageIndex]
        // ReSharper disable once UnusedMember.Local
        private string GuidAsString => this.Guid?.ToString();

        [DefaultValue(0)]
        [StorageIndex]
        public long SchemaVersion
        {
            get;
            set;
        } = 0;

        [DefaultValue(0)]
        [StorageIndex]
        public long DataVersionDesignTime
        {
            get;
            set;
        } = 0;

        [DefaultValue(0)]
        [StorageIndex]
        public long DataVersionRunTime
        {
            get;
            set;
        } = 0;

        public List<StorageColumnType> StorageColumnTypes { get; set; }

        private object UniqueKeyLocal => this.StorageTableName;

        string IStorageTableVersion.Name { get => this.StorageTableName; set => this.StorageTableName = value; }

        long IStorageTableVersion.SchemaVersionNumber { get => this.SchemaVersion; set => this.SchemaVersion = value; }

        long IStorageTableVersion.DesignDataVersion { get => this.DataVersionDesignTime; set => this.DataVersionDesignTime = value; }

        long IStorageTableVersion.RunDataVersion { get => this.DataVersionRunTime; set => this.DataVersionRunTime = value; }

        IEnumerable<IStorageColumnDescriptor> IStorageTableVersion.ColumnDescriptors => this.StorageColumnTypes.Cast<IStorageColumnDescriptor>().ToList();

        /// <summary>
        /// Returns the literal text "StorageTableName", while TableNameObject returns the table's
        /// actual name.
        /// </summary>
        string IStorageTableDescriptor.DisplayName => nameof(StorageTableName);
        object IStorageTableDescriptor.TableNameObject => this.UniqueKeyLocal;
    }
}
