using System.Reflection;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    /// <summary>
    /// Defines a property in an object that is part of 
    /// a persistent object (PersistentObject-derived class).
    /// </summary>
    public sealed class PersistentPropertyInfo
    {
        /// <summary>
        /// All fields are set only by the constructors, so an instance is fixed once built.
        /// </summary>
        private PropertyInfo propertyInfo;
        private bool isPrimaryKey;
        private bool isCollection;
        private bool isAutoIncremented;
        private IndexDirection index;

        /// <summary>
        /// Creates a PersistentPropertyInfo instance.
        /// </summary>
        /// <param name="propertyInfo">Information about the property class.</param>
        /// <param name="spa">Information about the StoragePersistAttribute for this persistent property.</param>
        public PersistentPropertyInfo(PropertyInfo propertyInfo, StoragePersistAttribute spa)
        {
            PropertyInfo = propertyInfo;
            IsCollection = false;

            // Without a StoragePersistAttribute the property is still stored, but as a plain
            // column: not a key, not auto-incremented, and with Index left at its default value.
            if (spa == null) {
                return;
            }

            // The attribute values are copied as they are; nothing checks that auto-increment goes
            // with a primary key, or that only one key exists per object.
            IsPrimaryKey = spa.PrimaryKey;
            IsAutoIncremented = spa.AutoIncrement;
            Index = spa.Indexed;
        }

        /// <summary>
        /// Creates a PersistentPropertyInfo instance for a collection property, with all other attributes set to false by default.
        /// </summary>
        /// <param name="propertyInfo">Information about the property class.</param>
        public PersistentPropertyInfo(PropertyInfo propertyInfo)
        {
            // Collection properties are never keyed, auto-incremented or indexed, matching the
            // rule that multi-valued properties cannot be indexed.
            PropertyInfo = propertyInfo;
            IsCollection = true;
            IsPrimaryKey = false;
            IsAutoIncremented = false;
            Index = IndexDirection.None;
        }

        /// <summary>
        /// Gets the PropertyInfo instance that haunts this PersistentPropertyInfo.
        /// </summary>
        /// <value>Information about a program property.</value>
        public PropertyInfo PropertyInfo
        {
            get { return propertyInfo; }
            private set { propertyInfo = value; }
        }

        /// <summary>
        /// Indicates if this property is the primary key for the parent persistent object.
        /// </summary>
        /// <value>Whether this property is the primary key.</value>
        /// <remarks>
        /// If true, this particular property is required for the object to be identified
        /// in the storage provider.  You can only have one primary key for the underlying 
        /// PersistentObject.
        /// </remarks>
        public bool IsPrimaryKey
        {
            get { return isPrimaryKey; }
            private set { isPrimaryKey = value; }
        }

        /// <summary>
        /// Indicates if this property is a collection that should be serialized separately
        /// from the parent persistent object in the storage provider.
        /// </summary>
        /// <value>Whether or not it's a collection.</value>
        public bool IsCollection
        {
            get { return isCollection; }
            private set { isCollection = value; }
        }

        /// <summary>
        /// Indicates if this property autoincrements on serialization to the storage
        /// provider. If true, IsPrimaryKey should also be set to true as primary keys
        /// are used for autoincrement operations.
        /// </summary>
        /// <value>Whether this properties autoincrements.</value>
        public bool IsAutoIncremented
        {
            get { return isAutoIncremented; }
            private set { isAutoIncremented = value; }
        }

        /// <summary>
        /// Indicates if this property will be designated an index in the underlying
        /// storage provider tables. Multi-valued, i.e., Collection objects cannot
        /// be indexed. IndexDirection.None indicates that no index will be generated.
        /// </summary>
        /// <value>Whether this property is indexed.</value>
        public IndexDirection Index
        {
            get { return index; }
            private set { index = value; }
        }
    }
}
