namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Mode of wait between queuing writes to ControllerDriver.
    /// </summary>
    public enum ControllerDriverWaitMode
    {
        /// <summary>
        /// Default Value: Thread sleep in between successive writes.
        /// </summary>
        Sleep = 0,

        /// <summary>
        /// Wait in a tight loop to the command queue, then write it to the
        /// port.
        /// </summary>
        BusyWait,
    }
}
