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
        // The names the other transfer views use for the same operations.
        Download = DownloadProject,
        VerifyProjectVersions = VerifyProject,
    }
}
