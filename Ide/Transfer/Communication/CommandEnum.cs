namespace Transfer.Communication
{
    /// <summary>
    /// The element of a message that holds a command's values.
    /// </summary>
    public enum CommandEnum
    {
        Success,
        Error,
        FileData,
        DirectoryInfo,
        Osver,
        BM_Version,
        TerminalSettings,
        FontLinkData,
        UninstallCab
    }
}
