namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Priority of writes to ControllerDriver.
    /// </summary>
    public enum WriteQueuePriority
    {
        /// <summary>
        /// Normal writes
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Low Priority writes.
        /// Low priority writes are given precedence only when all normal priority
        /// writes in the buffer are processed.
        /// </summary>
        Low = 1,
    }
}
