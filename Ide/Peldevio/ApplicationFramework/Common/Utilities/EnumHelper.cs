using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Enum Helper
	/// </summary>
	public class EnumHelper
	{
		/// <summary>
		/// get enum list
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public static IList<T> GetEnumList<T>()
		{
			IList<T> list = new List<T>();

			// Values come back in the order Enum.GetValues gives, sorted by underlying value;
			// aliased members appear once per declared name.
			foreach (T item in System.Enum.GetValues(typeof(T)))
			{
				list.Add(item);
			}
			return list;
		}
	}
}
