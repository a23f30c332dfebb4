namespace Transfer.Communication
{
    /// <summary>
    /// The command and file services of one terminal address.
    /// </summary>
    public interface ITerminalProxy
    {
        ITerminalCommandService CommandService { get; }

        ITerminalFileService FileService { get; }
    }
}
