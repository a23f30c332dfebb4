/*
 * Makes the inherited SQLite database storage provider discoverable through MEF as an
 * IStorageProvider export.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Storage.Common;

using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;

namespace Storage.Providers.SQLiteDatabase
{
    [Export(typeof(IStorageProvider))]
    public sealed class SQLiteDatabaseProviderIde : SQLiteDatabaseProvider
    {
        /// <summary>
        /// MEF creates the export through this public parameterless constructor.
        /// </summary>
        public SQLiteDatabaseProviderIde()
        {
        }
    }
}
