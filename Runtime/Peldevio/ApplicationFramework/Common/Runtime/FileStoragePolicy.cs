namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// How <see cref="GlobalsBase.CopyFileToFileStorageFolder"/> copies a file shipped beside the executable
    /// to the file storage folder.
    /// </summary>
    public enum FileStoragePolicy
    {
        /// <summary>
        /// Copied only when the folder has no such file yet, so a file the runtime has changed there is kept.
        /// </summary>
        CopyIfMissing
    }
}
