namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The state of an alarm event
    /// </summary>
    /// <remarks>The values used in the <see cref="AlarmState"/> determine group display order</remarks>
    public enum AlarmState
    {
        /// <summary>
        /// The alarm event's state is hasn't been determined
        /// </summary>
        Undefined = 0,
        
        /// <summary>
        /// The alarm event is active
        /// </summary>
        Active = 1,
        
        /// <summary>
        /// The alarm event is acknowledged
        /// </summary>
        Acknowledge = 2,

        /// <summary>
        /// The alarm event is inactive
        /// </summary>
        Inactive = 3,

        /// <summary>
        /// The alarm event is normal
        /// </summary>
        Normal = 4,

        /// <summary>
        /// The names most callers use for Acknowledge and Inactive.
        /// </summary>
        Acknowledged = Acknowledge,
        InActive = Inactive,

        /// <summary>
        /// The names the alarm items use: On and Off for Active and Inactive, None for Undefined.
        /// </summary>
        On = Active,
        Off = Inactive,
        None = Undefined,

        /// <summary>
        /// An active alarm that was triggered again.
        /// </summary>
        Changed = 5,

        /// <summary>
        /// An alarm that has gone back to normal (the alarm viewer's name for it).
        /// </summary>
        Closed = Normal
    }
}
