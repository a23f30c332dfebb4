namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The window messages the runtime sends to the panel's shell.
    /// </summary>
    public static class ShellWinMsgs
    {
        /// <summary>
        /// Hands a block of data (a COPYDATASTRUCT) to another process's window.
        /// </summary>
        public const uint WM_COPYDATA = 0x004A;
    }
}
