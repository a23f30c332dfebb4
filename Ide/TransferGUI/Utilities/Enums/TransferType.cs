namespace TransferGUI.Utilities.Enums
{
    /// <summary>
    /// Which transfer operation to run against the remote terminal.
    /// </summary>
    public enum TransferType
    {
        DownloadProject,
        UploadProject,
        UploadDatabase,
        VerifyProject,
        // The transfer types the device list and options panel name: a project mirrored to or
        // extended on one panel, and the stand-alone downloader.
        Mirror,
        Extend,
        Downloader,
        // The names the other transfer views use for the same operations.
        Download = DownloadProject,
        VerifyProjectVersions = VerifyProject,
        Database = UploadDatabase,
    }
}
