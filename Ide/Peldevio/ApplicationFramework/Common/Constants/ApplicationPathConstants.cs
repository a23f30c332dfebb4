namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Folder and file names of the transfer client beside the application: TransferClient.csproj's program
    /// (namespace TransferClient), built as TransferClient.exe into the IDE's TransferClient folder.
    /// </summary>
    public static class ApplicationPathConstants
    {
        public const string TransferClientDirectoryName = ApplicationConstantsCF.TransferClientFolderName;
        public const string TransferClientExecutableFileName = ApplicationConstants.Binaries.TransferClient;
    }
}
