/*
 * Declares two property markers read by reflection. StoragePersistAttribute marks a stored column
 * with key, auto-increment and index settings, and StorageCollectionPersistAttribute marks a
 * property holding child storable items.
 */
using System;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class StoragePersistAttribute : Attribute
    {
        public StoragePersistAttribute()
        {
        }

        public StoragePersistAttribute(bool primaryKey)
        {
            PrimaryKey = primaryKey;
        }

        public StoragePersistAttribute(bool primaryKey, bool autoIncrement)
        {
            PrimaryKey = primaryKey;
            AutoIncrement = autoIncrement;
        }

        #region Properties

        /// <summary>
        /// PrimaryKey and AutoIncrement are set only through the constructors, while Indexed is
        /// given as a named argument and defaults to the enum's zero value.
        /// </summary>
        public bool PrimaryKey { get; private set; }
        public bool AutoIncrement { get; private set; }
        public IndexDirection Indexed { get; set; }

        #endregion
    }

    /// <summary>
    /// Inherited is not specified here, so it takes the attribute default of true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class StorageCollectionPersistAttribute : Attribute
    {
    }
}
