namespace Transfer.Communication
{
    /// <summary>
    /// The command a message to or from a terminal carries (the Type attribute of its root element).
    /// </summary>
    public enum CommandType
    {
        None,
        Response,
        TerminalInfo,
        TransferReady,
        DeleteFiles,
        FileBackup,
        StartCommunicationServer,
        StopCommunicationServer,
        StartProject,
        TransferState,
        SetTimeAndFont,
        UnicodeProjectNameSupported,
        CopyProjectToMemoryCard,
        IpSettings,
        DownloadServerAddress,
        Reboot,
        ActiveDevice
    }
}
