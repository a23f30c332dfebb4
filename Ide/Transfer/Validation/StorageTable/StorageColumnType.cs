/*
 * Describes one storage column by its name, key and auto-increment flags, index direction and CLR
 * type. The type is stored only as its full-name string, so the public members hold plain values.
 * The Type object itself is reached only through the explicit IStorageColumnDescriptor.ClrType.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Transfer.Validation.StorageTable
{
    public sealed class StorageColumnType : IStorageColumnDescriptor
    {
        private string name;
        private string typename;
        private bool isPrimaryKey;
        private bool isAutoIncrement;
        private IndexDirection indexDirection;

        public StorageColumnType()
        {
        }

        public StorageColumnType(string name, Type type, bool isPrimaryKey = false, bool isAutoIncrement = false,
            IndexDirection indexDirection = IndexDirection.None)
        {
            Name = name;
            IStorageColumnTypeType = type;
            IndexDirection = indexDirection;
            IsPrimaryKey = isPrimaryKey;
            IsAutoIncrement = isAutoIncrement;
        }

        public string Name { get => this.name; set => name = value; }

        public string TypeName
        {
            get => typename;
            set => typename = value;
        }

        /// <summary>
        /// Serializers and designers that honour DefaultValue treat false, or None for the index
        /// direction, as the value that needs no storing.
        /// </summary>
        [DefaultValue(false)]
        public bool IsPrimaryKey { get => isPrimaryKey; set => isPrimaryKey = value; }

        [DefaultValue(false)]
        public bool IsAutoIncrement { get => isAutoIncrement; set => isAutoIncrement = value; }

        [DefaultValue(IndexDirection.None)]
        public IndexDirection IndexDirection { get => indexDirection; set => indexDirection = value; }

        /// <summary>
        /// Setting stores Type.FullName, which drops the assembly name. Getting resolves the name
        /// with Type.GetType, which for a name without an assembly looks only in the calling
        /// assembly and the core library, and returns null when the type is not found there.
        /// </summary>
        private Type IStorageColumnTypeType { get => Type.GetType(TypeName); set => TypeName = value.FullName; }

        Type IStorageColumnDescriptor.ClrType { get => IStorageColumnTypeType; set => IStorageColumnTypeType = value; }
    }
}
