#region Using directives

using Peldevio.ApplicationFramework.Storage.Common;

#endregion

namespace Peldevio.ApplicationFramework.Storage.Common
{
    /// <summary>
    /// This class contains the IStorage extension methods.
    /// </summary>
    public static class StorageExtensions
    {
        /// <summary>
        /// Determines whether the storage represents locally hosted storage or not. Locally
        /// hosted storage is storage that is maintained locally to the project (a table in the
        /// project SQL database or a variable table)
        /// </summary>
        /// <returns><c>true</c> if storage is locally hosted; otherwise, <c>false</c>.</returns>
        public static bool IsLocallyHosted(this IStorage storage)
        {
            return storage is ILocallyHostedStorage;
        }
    }
}
