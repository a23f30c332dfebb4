namespace Transfer
{
    /// <summary>
    /// Tells which project files are never sent to a terminal.
    /// </summary>
    public interface IBlacklistService
    {
        bool IgnoreFile(string filePath);
    }
}
