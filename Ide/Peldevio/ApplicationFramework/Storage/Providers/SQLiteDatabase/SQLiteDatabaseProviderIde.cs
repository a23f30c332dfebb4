/*
 * Registers the inherited SQLite storage provider with MEF as an IStorageProvider export, adding
 * no members of its own.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    [Export(typeof(IStorageProvider))]
    public sealed class SQLiteDatabaseProviderIde : SQLiteDatabaseProvider
    {
    }
}
