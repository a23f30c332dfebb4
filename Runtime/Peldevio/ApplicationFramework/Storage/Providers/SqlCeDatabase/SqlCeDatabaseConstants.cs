/*
 * Holds fixed values for the SQL CE database storage provider: its display name, file extensions
 * and referenced assembly name.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase
{
    public static class SqlCeDatabaseConstants
    {
        public const string DisplayName = "SQL CE Database";
        /// <summary>
        /// Stored without a leading dot, as is the backup extension below.
        /// </summary>
        public const string FileExtension = "sdf";

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Bak")]
        public const string BakFileExtension = "sdf-bak";

        /// <summary>
        /// Enumerating this yields no items, because the backing array is empty.
        /// </summary>
        public static IEnumerable<string> AdditionalDatabaseFileExtensions
        {
            get { return additionalDatabaseFileExtensions; }
        }
        static readonly string[] additionalDatabaseFileExtensions = new string[] {};

        /// <summary>
        /// System.Data.SqlServerCe.dll
        /// </summary>
        public const string ReferencedAssembly = "System.Data.SqlServerCe.dll";
    }
}
