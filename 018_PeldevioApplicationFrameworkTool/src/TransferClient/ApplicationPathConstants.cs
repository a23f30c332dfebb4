namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Folder and file names of the transfer client beside the application; no code shows their
    /// values, so they stand as named.
    /// </summary>
    public static class ApplicationPathConstants
    {
        public const string TransferClientDirectoryName = "TransferClientDirectoryName";
        public const string TransferClientExecutableFileName = "TransferClientExecutableFileName";
    }
}
