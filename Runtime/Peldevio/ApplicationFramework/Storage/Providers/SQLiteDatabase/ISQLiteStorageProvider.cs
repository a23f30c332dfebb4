namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    using Peldevio.ApplicationFramework.Storage.Common;

    /// <summary>
    /// The contract under which the platform factory hands out the SQLite storage provider of the target.
    /// </summary>
    public interface ISQLiteStorageProvider : IStorageProvider
    {
    }
}
