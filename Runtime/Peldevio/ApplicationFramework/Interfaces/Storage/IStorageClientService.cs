using System.Drawing;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Prepares the runtime's storages for use and reports their errors.
    /// </summary>
    public interface IStorageClientService
    {
        void InitStorage(IStorage storage);

        void UnInitStorage(IStorage storage);

        /// <summary>
        /// Backs up the storage; on failure message tells why.
        /// </summary>
        bool InternalBackup(IStorage storage, out string message);

        /// <summary>
        /// Shows the error in the storage error system tag.
        /// </summary>
        void SetStorageErrorSystemTag(string errorMessage);

        bool IsValidDbSchema(string storageFileName);

        void MoveDatabaseFile(string storageName, string newRootStorageLocationDirectory, string fileExtension);

        /// <summary>
        /// The picture shown in the notification when a storage changes.
        /// </summary>
        Bitmap StorageBitmap { get; }
    }
}
