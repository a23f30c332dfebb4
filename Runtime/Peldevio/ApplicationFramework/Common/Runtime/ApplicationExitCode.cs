namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// The code the runtime process ends with, when it ends for a reason the program that started it acts on
    /// (see <see cref="GlobalsBase.ExitCode"/>).
    /// </summary>
    public enum ApplicationExitCode
    {
        /// <summary>
        /// The storage is on an SD card and no SD card is there.
        /// </summary>
        SdCardNotAvailable = 1,

        /// <summary>
        /// The databases were restored from a backup; the project must be started again.
        /// </summary>
        RestoredDatabases = 2
    }
}
