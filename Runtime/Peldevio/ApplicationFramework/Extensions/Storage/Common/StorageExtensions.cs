/*
 * Tells whether a storage object implements ILocallyHostedStorage; a null storage yields false.
 */
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Extensions.Storage.Common
{
    public static class StorageExtensions
    {
        public static bool IsLocallyHosted(this IStorage storage)
        {
            return storage is ILocallyHostedStorage;
        }
    }
}
