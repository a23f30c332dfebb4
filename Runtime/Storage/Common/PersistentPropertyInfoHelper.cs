/*
 * Finds by reflection the properties of a type that carry the storage attributes, then either
 * builds column descriptions from the scalar ones or counts an item's persisted values.
 * GetPersistentPropertyInfos is the shared source for the other two methods, and the count
 * recurses through collection properties into child items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Storage.Common
{
	public static class PersistentPropertyInfoHelper
	{
		/// <summary>
		/// Covers both public and non-public instance properties.
		/// </summary>
		private const BindingFlags PropertyBindingFlags = (BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		public static IEnumerable<PersistentPropertyInfo> GetPersistentPropertyInfos(Type type)
		{
			var list = new List<PersistentPropertyInfo>();
			if (type == null)
			{
				throw new ArgumentException("");
			}
			PropertyInfo[] properties = type.GetProperties(PropertyBindingFlags);
			for (int i = 0; i < properties.Length; i++)
			{
				PropertyInfo propertyInfo = properties[i];
				// A StoragePersistAttribute takes precedence, so a property carrying both
				// attributes is kept as a scalar column; one with neither is left out.
				StoragePersistAttribute sPA = GetPersistAttribute(propertyInfo);
				if (sPA != null)
				{
					list.Add(new PersistentPropertyInfo(propertyInfo, sPA));
					continue;
				}
				if (GetCollectionPersistAttribute(propertyInfo) != null)
				{
					list.Add(new PersistentPropertyInfo(propertyInfo));
				}
			}
			return list;
		}

		public static IEnumerable<IStorageColumnType> GetStorageColumnTypes(Type type)
		{
			var list = new List<IStorageColumnType>();
			using (IEnumerator<PersistentPropertyInfo> enumerator = PersistentPropertyInfoHelper.GetPersistentPropertyInfos(type).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PersistentPropertyInfo current = enumerator.Current;
					if (current.IsCollection)
					{
						continue;
					}
					Type columnType = current.PropertyInfo.PropertyType;
					// The double negation means the type is exactly Nullable<T>; for example a
					// property of type int? yields a column of Int32.
					if (columnType.IsGenericType && !(columnType.GetGenericTypeDefinition() != typeof(Nullable<>)))
					{
						columnType = columnType.GetGenericArguments()[0];
					}
					list.Add(new StorageColumnType(current.PropertyInfo.Name, columnType, current.IsPrimaryKey, current.IsAutoIncremented, current.Index));
				}
				return list;
			}
		}

		/// <summary>
		/// Counts the item's scalar properties plus, recursively, those of every child in its
		/// collection properties; an item with two scalar properties and a collection of three
		/// children with one each gives 2 + 3 = 5.
		/// </summary>
		public static int GetPersistentPropertyCount(IStorableItem storableItem)
		{
			int count = 0;
			if (storableItem == null)
			{
				throw new ArgumentException("");
			}
			using (IEnumerator<PersistentPropertyInfo> enumerator = PersistentPropertyInfoHelper.GetPersistentPropertyInfos(storableItem.GetType()).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PersistentPropertyInfo current = enumerator.Current;
					if (current.IsCollection)
					{
						foreach (IStorableItem childItem in (System.Collections.IEnumerable)current.PropertyInfo.GetValue(storableItem, null))
						{
							count += PersistentPropertyInfoHelper.GetPersistentPropertyCount(childItem);
						}
						continue;
					}
					count++;
				}
				return count;
			}
		}

		private static StoragePersistAttribute GetPersistAttribute(PropertyInfo propertyInfo)
		{
			// Inherited attributes count, and more than one match is treated the same as none.
			var customAttributes = System.Attribute.GetCustomAttributes(propertyInfo, typeof(StoragePersistAttribute), true);
			if (customAttributes.Length != 1)
			{
				return null;
			}
			return (StoragePersistAttribute)customAttributes[0];
		}

		private static StorageCollectionPersistAttribute GetCollectionPersistAttribute(PropertyInfo propertyInfo)
		{
			var customAttributes = System.Attribute.GetCustomAttributes(propertyInfo, typeof(StorageCollectionPersistAttribute), true);
			if (customAttributes.Length != 1)
			{
				return null;
			}
			return (StorageCollectionPersistAttribute)customAttributes[0];
		}
	}
}
