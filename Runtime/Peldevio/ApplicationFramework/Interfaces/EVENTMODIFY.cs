using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Describes how a discrete event should be handled.
    /// </summary>
    [Flags]
    public enum EVENTMODIFY
    {
        /// <summary>
        /// Creates an event that is a one-time occurrence.
        /// </summary>
        EVENT_PULSE = 1,

        /// <summary>
        /// Creates unique events.
        /// </summary>
        EVENT_RESET = 2,

        /// <summary>
        /// Creates a cyclical event, based on an on and off time.
        /// </summary>
        EVENT_SET = 3
    }
}
