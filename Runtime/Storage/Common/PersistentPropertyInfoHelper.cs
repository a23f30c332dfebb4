using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Storage.Common
{
	public static class PersistentPropertyInfoHelper
	{
		private const BindingFlags PropertyBindingFlags = (BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		public static IEnumerable<PersistentPropertyInfo> GetPersistentPropertyInfos(Type type)
		{
			var list = new List<PersistentPropertyInfo>();
			Type type2 = type;
			if (type2 == null)
			{
				throw new ArgumentException("");
			}
			PropertyInfo[] array = type.GetProperties(PropertyBindingFlags);
			for (int i = 0; i < array.Length; i++)
			{
				PropertyInfo propertyInfo = array[i];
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
					Type type2 = current.PropertyInfo.PropertyType;
					if (type2.IsGenericType && !(type2.GetGenericTypeDefinition() != typeof(Nullable<>)))
					{
						type2 = type2.GetGenericArguments()[0];
					}
					list.Add(new StorageColumnType(current.PropertyInfo.Name, type2, current.IsPrimaryKey, current.IsAutoIncremented, current.Index));
				}
				return list;
			}
		}

		public static int GetPersistentPropertyCount(IStorableItem storableItem)
		{
			int num = 0;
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
						foreach (IStorableItem storableItem2 in (System.Collections.IEnumerable)current.PropertyInfo.GetValue(storableItem, null))
						{
							num += PersistentPropertyInfoHelper.GetPersistentPropertyCount(storableItem2);
						}
						continue;
					}
					num++;
				}
				return num;
			}
		}

		private static StoragePersistAttribute GetPersistAttribute(PropertyInfo propertyInfo)
		{
			var customAttributes = System.Attribute.GetCustomAttributes(propertyInfo, typeof(StoragePersistAttribute), true);
			if (customAttributes.Length != 1)
			{
				return null;
			}
			return (StoragePersistAttribute)(object)customAttributes[0];
		}

		private static StorageCollectionPersistAttribute GetCollectionPersistAttribute(PropertyInfo propertyInfo)
		{
			var customAttributes = System.Attribute.GetCustomAttributes(propertyInfo, typeof(StorageCollectionPersistAttribute), true);
			if (customAttributes.Length != 1)
			{
				return null;
			}
			return (StorageCollectionPersistAttribute)(object)customAttributes[0];
		}
	}
}
