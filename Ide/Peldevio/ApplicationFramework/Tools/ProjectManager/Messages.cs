namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Log messages of the transfer copier; no code shows their text, so they stand as named.
    /// </summary>
    internal static class Messages
    {
        public const string StartingCopyProcess = "StartingCopyProcess";
    }
}
