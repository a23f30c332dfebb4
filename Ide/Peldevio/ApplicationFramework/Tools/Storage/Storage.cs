namespace Peldevio.ApplicationFramework.Tools.Storage
{
    /// <summary>
    /// Names of the storage files the IDE writes for the runtime.
    /// </summary>
    internal static class Storage
    {
        /// <summary>
        /// The storage table versions file: the runtime's storage client reads it under this name
        /// (FileNaming.UpgradeFileName) from its start folder.
        /// </summary>
        internal const string StorageTableVersionsFileName = "StorageTableVersions.xml";
    }
}
