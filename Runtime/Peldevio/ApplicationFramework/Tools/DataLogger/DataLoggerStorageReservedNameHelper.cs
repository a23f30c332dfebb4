using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// Helpers for the DataLogger's reserved storage names.
    /// </summary>
    public static class DataLoggerStorageReservedNameHelper
    {
        /// <summary>
        /// Gets the reserved names (for the DataLogger - e.g. columns that was existing in base DB).
        /// </summary>
        public static IEnumerable<string> ReservedNames
        {
            // Each read runs the reflection query again, so callers that enumerate the names
            // several times repeat that work.
            get
            {
                // Collection-valued properties are left out, so a LogEntry collection such as
                // LogData never appears among the reserved names.
                return PersistentPropertyInfoHelper.GetPersistentPropertyInfos(typeof(LogEntry))
                    .Where(a => !a.IsCollection)
                    .Select(a => a.PropertyInfo.Name);
            }
        }

        /// <summary>
        /// Determines whether the specified name is a reserved name.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns><c>true</c> if the name is a reserved name; otherwise, <c>false</c>.</returns>
        public static bool IsReservedName(string name)
        {
            // The check ignores case, so "time" and "TIME" both count as reserved when a LogEntry
            // has a Time property.
            return ReservedNames.Any(a => string.Equals(a, name, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets any reserved names from within a list of names.
        /// </summary>
        /// <param name="names">The list of names to check.</param>
        /// <returns>All reserved names.</returns>
        public static IEnumerable<string> GetReservedNames(IEnumerable<string> names)
        {
            // Duplicates are dropped and the first casing found in names is kept; for example,
            // ["time", "Time"] yields only "time".
            return names.Intersect(ReservedNames, System.StringComparer.OrdinalIgnoreCase);
        }
    }
}
