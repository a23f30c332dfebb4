using System;


namespace Peldevio.ApplicationFramework.Common.Timers
{
    /// <summary>
    /// This interface is used to wrap the .Net Compact Framework Timers. 
    /// The current implementation hooks directly into OpenNETCF.Forms.Timer functionality,
    /// but if desired, this interface can be implemented as a "VIRTUAL" timer for debugging or testing purposes.
    /// This interface is part of refactoring to simplify the AlarmSummaryService
    /// </summary>
    public interface IPeldevioTimer
    {
        /// <summary>
        /// The Timer's Enabled property.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// The Timer's Interval property.
        /// </summary>
        int Interval { get; set; }

        /// <summary>
        /// The Timer's Tick event.
        /// </summary>
        event EventHandler Tick;

        /// <summary>
        /// The Timer's Dispose method.
        /// </summary>
        void Dispose();
    }
}
