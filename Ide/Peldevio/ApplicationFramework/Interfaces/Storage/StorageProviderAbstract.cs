namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Names the storage providers share. No code shows the prefix of the files a local host
    /// transfer writes, so it stands as the member is named.
    /// </summary>
    public static class StorageProviderAbstract
    {
        public const string LocalHostTransferFilePrefix = nameof(LocalHostTransferFilePrefix);
    }
}
