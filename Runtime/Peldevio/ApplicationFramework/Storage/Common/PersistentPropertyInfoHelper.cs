/*
 * Finds by reflection which properties of a type are persisted, and derives column descriptions
 * and value counts from them. GetPersistentPropertyInfos does the scan, and both
 * GetStorageColumnTypes and GetPersistentPropertyCount call it again on each use, since nothing is
 * cached. A property counts as persisted when it carries StoragePersistAttribute, or else
 * StorageCollectionPersistAttribute. Properties flagged IsCollection produce no column but are
 * walked recursively when counting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Storage.Common
{
    public static class PersistentPropertyInfoHelper
    {
        /// <summary>
        /// Includes non-public instance properties, so private persisted properties are found as
        /// well as public ones.
        /// </summary>
        private const BindingFlags PropertyBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        #region Methods
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Infos")]
        public static IEnumerable<PersistentPropertyInfo> GetPersistentPropertyInfos(Type type)
        {
            var persistentPropertyInfos = new List<PersistentPropertyInfo>();
            // Only a null type is rejected here; any other type is scanned, and one with no marked
            // properties yields an empty list.
            if (type == null)
                throw new ArgumentException("Types that are to be persisted need to implement the IStorableCompositeItem interface.");

            PropertyInfo[] propertyInfos = type.GetProperties(PropertyBindingFlags);
            for (int i = 0; i < propertyInfos.Length; ++i)
            {
                PropertyInfo propertyInfo = propertyInfos[i];
                // A property with both attributes is added once, as a plain persisted property,
                // because the continue skips the collection check.
                StoragePersistAttribute storagePersistAttribute = GetPersistAttribute(propertyInfo);
                if (storagePersistAttribute != null)
                {
                    persistentPropertyInfos.Add(new PersistentPropertyInfo(propertyInfo, storagePersistAttribute));
                    continue;
                }

                if (GetPersistCollectionAttribute(propertyInfo) != null)
                {
                    persistentPropertyInfos.Add(new PersistentPropertyInfo(propertyInfo));
                }
            }

            return persistentPropertyInfos;
        }

        public static IEnumerable<IStorageColumnType> GetStorageColumnTypes(Type type)
        {
            var columnTypes = new List<IStorageColumnType>();
            foreach (PersistentPropertyInfo persistentPropertyInfo in GetPersistentPropertyInfos(type))
            {
                if (persistentPropertyInfo.IsCollection)
                    continue;

                Type propertyType = persistentPropertyInfo.PropertyInfo.PropertyType;
                Type dataType = propertyType;
                // Nullable<T> is unwrapped, so an int? property becomes an int column; the column
                // description keeps no record that it allowed nulls.
                if (dataType.IsGenericType && dataType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    dataType = dataType.GetGenericArguments()[0];

                // The attribute's index setting travels through PersistentPropertyInfo.Index into
                // the column's IndexDirection.
                columnTypes.Add(new StorageColumnType(persistentPropertyInfo.PropertyInfo.Name, dataType,
                    persistentPropertyInfo.IsPrimaryKey, persistentPropertyInfo.IsAutoIncremented, persistentPropertyInfo.Index));

            }

            return columnTypes;
        }

        public static int GetPersistentPropertyCount(IStorableItem storableItem)
        {
            int count = 0;
            if (storableItem == null)
                throw new ArgumentException("The storable item cannot be null.");

            foreach (PersistentPropertyInfo persistentPropertyInfo in GetPersistentPropertyInfos(storableItem.GetType()))
            {
                if (persistentPropertyInfo.IsCollection)
                {
                    // The collection value is enumerated, and each element must be an
                    // IStorableItem whose own persisted properties are counted recursively. For
                    // example, an item with 3 plain properties and a collection of 2 children with
                    // 2 each gives 3 + 2 + 2 = 7.
                    foreach (IStorableItem storableCompositeChildItem in (System.Collections.IEnumerable)persistentPropertyInfo.PropertyInfo.GetValue(storableItem, null))
                        count += GetPersistentPropertyCount(storableCompositeChildItem);

                    continue;
                }

                // Each non-collection persisted property adds exactly one; the collection property
                // itself adds nothing.
                ++count;
            }

            return count;
        }

        private static StoragePersistAttribute GetPersistAttribute(PropertyInfo propertyInfo)
        {
            object[] attributes = Attribute.GetCustomAttributes(propertyInfo, typeof(StoragePersistAttribute), true);
            // Returns null when the property lacks the attribute; inherit true also finds it on
            // the base declaration of an overridden property.
            return attributes.Length == 1 ? (StoragePersistAttribute)attributes[0] : null;
        }

        private static StorageCollectionPersistAttribute GetPersistCollectionAttribute(PropertyInfo propertyInfo)
        {
            object[] attributes = Attribute.GetCustomAttributes(propertyInfo, typeof(StorageCollectionPersistAttribute), true);
            return attributes.Length == 1 ? (StorageCollectionPersistAttribute)attributes[0] : null;
        }
        #endregion
    }
}
