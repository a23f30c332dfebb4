namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Where the runtime's system log goes.
    /// </summary>
    public static class SystemLog
    {
        /// <summary>
        /// The log (log.log, see GlobalsBase) is written in the startup folder itself.
        /// </summary>
        public const string LogFolder = "";
    }
}
