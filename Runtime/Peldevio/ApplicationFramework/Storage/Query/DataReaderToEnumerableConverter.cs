/*
 * Turns the first column of every row in a data reader's current result set into a list,
 * converting each value with Convert.ChangeType under the invariant culture; a null reader gives
 * an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
namespace Peldevio.ApplicationFramework.Storage.Query
{
	public static class DataReaderToEnumerableConverter
	{
		public static IEnumerable<T> Convert<T>(IDataReader reader) where T: IConvertible
		{
			var result = new List<T>();
			while (reader != null)
			{
				while (reader.Read())
				{
					result.Add((T)System.Convert.ChangeType((reader)[0], typeof(T), CultureInfo.InvariantCulture));
				}
				return result;
			}
			return result;
		}

		public static IEnumerable<T?> ConvertNullable<T>(IDataReader reader) where T : struct, IConvertible
		{
			var result = new List<T?>();
			while (reader != null)
			{
				while (reader.Read())
				{
					var value = (reader)[0];
					if (value == null)
					{
						result.Add(null);
						continue;
					}
					// Both a plain null and DBNull.Value, the reader's marker for SQL NULL, become
					// a null entry instead of reaching ChangeType.
					if (value == DBNull.Value)
					{
						result.Add(null);
						continue;
					}
					result.Add((T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture));
				}
				return result;
			}
			return result;
		}
	}
}
