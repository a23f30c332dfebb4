namespace Peldevio.ApplicationFramework.Tools.Storage
{
    /// <summary>
    /// The names of the storage's system tags.
    /// </summary>
    internal static class TagNamesCF
    {
        internal const string StorageErrorActive = "StorageErrorActive";
        internal const string StorageErrorMessage = "StorageErrorMessage";
        internal const string StorageMaxSizeExceeded = "StorageMaxSizeExceeded";
    }
}
