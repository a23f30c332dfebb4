using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Storage.Query
{
    /// <summary>
    /// A helper class to convert an IDataReader to an IEnumerable of certain types of objects.
    /// </summary>
    public static class CreateHelper
    {
         /// <summary>
        /// Converts the specified reader to a IEnumerable by the specific type.
        /// </summary>
        /// <param name="reader">The reader containing objects read from a StorageProvider/DBMS.</param>
        /// <typeparam name="T">The destined type of the objects in the IEnumerable being converted to.</typeparam>
        /// <returns>An IEnumerable containing objects with the destined type.</returns>
        public static IEnumerable<T> Create<T>(IDataReader reader) where T : System.IConvertible
        {
            // Results are copied into a list so the reader can be disposed before returning; the
            // caller gets a fully materialized sequence, never a lazy one tied to the reader.
            var enumerable = new List<T>();

            // The reader is disposed here, so the caller must not use it after this call, even
            // when a conversion throws.
            using (reader) {
                while (reader.Read()) {
                    // Only the first column of each row is read. A DBNull or null in that column
                    // makes ChangeType throw for value types; use CreateNullable for columns that
                    // may hold nulls.
                    enumerable.Add((T)System.Convert.ChangeType(reader[0], typeof(T), CultureInfo.InvariantCulture));
                }
            }

            return enumerable;
        }

        /// <summary>
        /// Creates the nullable enumerable which operates in a similar way to the {@link #create(IDataReader)},
        /// but is specifically used for the support of casting result to nullable type.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <typeparam name="T">Type parameter.</typeparam>
        /// <returns></returns>
        public static IEnumerable<T?> CreateNullable<T>(IDataReader reader) where T : struct, System.IConvertible
        {
            // An empty result set gives an empty list, not null.
            var enumerable = new List<T?>();

            using (reader) {
                while (reader.Read()) {
                    var rawObject = reader[0];

                    // Both null and DBNull map to a null element, so the list keeps one entry per
                    // row in row order.
                    if (rawObject == null) {
                        enumerable.Add(null);
                    } else if (rawObject == System.DBNull.Value) {
                        // For some stroage provider, it will return DBNull.Value instead of a null
                        // if result is null. (yes, SQL CE does)
                        enumerable.Add(null);
                    } else {
                        // InvariantCulture keeps string-to-number conversion independent of the
                        // machine locale, so "1.5" parses the same everywhere.
                        enumerable.Add((T)System.Convert.ChangeType(rawObject, typeof(T), CultureInfo.InvariantCulture));
                    }
                }
            }

            return enumerable;
        }
    }
}
