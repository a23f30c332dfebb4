namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// How the shell shows the window of a program it starts (INativeAPI.ShellExecute).
    /// </summary>
    public enum ShowCommands
    {
        /// <summary>
        /// SW_SHOWNORMAL
        /// </summary>
        SW_SHOWNORMAL = 1
    }
}
