/*
 * Looks up, per type, the property descriptor named by the type's
 * StructuredDefaultPropertyAttribute, searching inherited attributes too. Only successful lookups
 * are stored, so a type without the attribute or without a matching property is resolved again on
 * every call.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Provides a cache for the PropertyDescriptor of a structured type.
	/// </summary>
	public static class StructuredDefaultPropertyDescriptorCache
	{
		private static readonly Dictionary<System.Type, PropertyDescriptor> structuredDefaultPropertyHashtable =
			new Dictionary<System.Type, PropertyDescriptor>();

		/// <summary>
		/// Gets the PropertyDescriptor for a given type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>The PropertyDescriptor for the given type.</returns>
		public static PropertyDescriptor GetStructuredDefaultProperty(System.Type type)
		{
			PropertyDescriptor cachedStructuredDefaultProperty;
			if (StructuredDefaultPropertyDescriptorCache.structuredDefaultPropertyHashtable
				.TryGetValue(type, out cachedStructuredDefaultProperty))
			{
				return cachedStructuredDefaultProperty;
			}

			// SingleOrDefault throws InvalidOperationException if the type carries more than one
			// such attribute; none yields null.
			var structuredDefaultPropertyAttribute = type.GetCustomAttributes(
							typeof(StructuredDefaultPropertyAttribute), true).SingleOrDefault()
						as StructuredDefaultPropertyAttribute;
			if (structuredDefaultPropertyAttribute == null)
			{
				return null;
			}

			// Matching is by exact, case-sensitive name among the type's TypeDescriptor
			// properties.
			var propertyDescriptor = TypeDescriptor.GetProperties(type).OfType<PropertyDescriptor>().SingleOrDefault(
				p => p.Name == structuredDefaultPropertyAttribute.Name);

			if (propertyDescriptor == null)
			{
				return null;
			}

			// Reached only after TryGetValue missed, so Add sees a key not yet present in the
			// dictionary.
			StructuredDefaultPropertyDescriptorCache.structuredDefaultPropertyHashtable.Add(type, propertyDescriptor);

			return propertyDescriptor;
		}
	}
}
