using System.Collections.Generic;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.Ide
{
	/// <summary>
	/// This class represents a wrapper for the Reflection.
	/// </summary>
	public static class ReflectionHelper
	{
		private static readonly Dictionary<System.Type, ReflectionTypeInfo> TypeMap;
		static ReflectionHelper() => TypeMap = new Dictionary<System.Type, ReflectionTypeInfo>();
		/// <summary>
		/// Gets the property
		/// </summary>
		/// <param name="type">The current type</param>
		/// <param name="name">The name of the property.</param>
		/// <returns>The property info object.</returns>
		public static PropertyInfo GetProperty(this System.Type type, string name)
		{
			PropertyInfo pi = null;
			if (TypeMap.TryGetValue(type, out ReflectionTypeInfo rti))
			{
				if (rti.PropertyCache.TryGetValue(name, out pi))
				{
					return pi;
				}
			}
			// rti is null here only when the type was not in the map; a known type whose name is
			// missing falls through with rti set.
			if (rti==null)
			{
				rti = new ReflectionTypeInfo(type);
				TypeMap.Add(type, rti);
			}
			// A missing property caches null, so later lookups return null without reflecting
			// again. The shared dictionary has no locking, so calls must come from one thread.
			pi = type.GetProperty(name);
			rti.PropertyCache.Add(name, pi);
			return pi;
		}
	}
}
