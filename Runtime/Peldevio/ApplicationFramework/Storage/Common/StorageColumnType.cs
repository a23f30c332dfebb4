/*
 * Describes one storage column by name, data type, key flags and index direction. The data type is
 * held only as a type-name string, and the Type is resolved again from it on each read.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    public sealed class StorageColumnType : IStorageColumnType
    {
        public StorageColumnType()
        {
        }

        public StorageColumnType(string name, Type type, bool isPrimaryKey = false, bool isAutoIncrement = false,
            IndexDirection indexDirection = IndexDirection.None)
        {
            Name = name;
            DataType = type;
            IsPrimaryKey = isPrimaryKey;
            IsAutoIncrement = isAutoIncrement;
            IndexDirection = indexDirection;
        }

        #region Properties

        public string Name { get; set; }

        public string TypeName { get; set; }

        [DefaultValue(false)]
        public bool IsPrimaryKey { get; set; }

        [DefaultValue(false)]
        public bool IsAutoIncrement { get; set; }

        [DefaultValue(IndexDirection.None)]
        public IndexDirection IndexDirection { get; set; }

        /// <summary>
        /// Set stores Type.FullName, and get calls Type.GetType on it, which returns null when that
        /// name cannot be resolved without an assembly qualifier.
        /// </summary>
        private Type DataType
        {
            get { return Type.GetType(TypeName); }
            set { TypeName = value.FullName; }
        }

        /// <summary>
        /// The Type form is reachable only through IStorageColumnType; the public surface exposes
        /// just TypeName.
        /// </summary>
        Type IStorageColumnType.DataType
        {
            get { return DataType; }
            set { DataType = value; }
        }

        #endregion
    }
}
