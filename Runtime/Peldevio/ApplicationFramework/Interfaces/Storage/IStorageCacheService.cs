using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Keeps one open storage for each database path, so that every user of a database shares it.
    /// </summary>
    public interface IStorageCacheService
    {
        /// <summary>
        /// The storage of the database at path, opened on first use.
        /// </summary>
        IStorage GetStorage(string path);

        IDatabaseManagerLegacy GetDatabaseManagerLegacy(string path);

        /// <summary>
        /// Closes the storage of path and forgets it.
        /// </summary>
        void RemoveStorage(string path);
    }
}
