/*
 * Pairs a type with a cache of PropertyInfo lookups keyed by property name; the dictionary is
 * created on first access of PropertyCache.
 */
using System.Collections.Generic;
using System.Reflection;


namespace Peldevio.ApplicationFramework.Common.Ide
{
	internal class ReflectionTypeInfo
	{
		public ReflectionTypeInfo(System.Type a)
		{
			FieldType = a;
		}

		public System.Type FieldType { get; set; }

		private Dictionary<string, PropertyInfo> propertyCache;

		public Dictionary<string, PropertyInfo> PropertyCache
		{
			get
			{
				if (propertyCache==null)
				{
					propertyCache=new Dictionary<string, PropertyInfo>();
				}
				return propertyCache;
			}
		}
	}
}
