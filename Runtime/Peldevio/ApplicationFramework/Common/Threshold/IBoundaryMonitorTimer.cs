using System;

namespace Peldevio.ApplicationFramework.Common.Threshold
{
    /// <summary>
    /// This interface is used to wrap the normal System.Threading.Timer functionality.
    /// The current implementation hooks directly into System.Threading.Timer functionality,
    /// but if desired, this interface can be implemented as a "VIRTUAL" timer for debugging or testing purposes.
    /// This was implemented because the System.Threading.Timer class uses unmanaged code to do it's callbacks
    /// and is therefore not possible for us to write unit tests against it.  By implementing this interface,
    /// we can write a MockTimer to use in unit tests to do our timing for us.
    /// </summary>
    public interface IBoundaryMonitorTimer: IDisposable
    {
        /// <summary>
        /// The property used to set the Callback function for the timer.
        /// </summary>
        Action<object> TimerCallbackAction { get; set; }

        /// <summary>
        /// This method is used to change the values for the Change and Due Time of the timer.
        /// </summary>
        /// <param name="dueTime">Indicates when the timer should start triggering</param>
        /// <param name="period">The time break between successive triggers during runtime</param>
        /// <returns>True to indicate successful operation</returns>
        bool Change(int dueTime, int period);

        /// <summary>
        /// This method is used to change the values for the Change and Due Time of the timer.
        /// </summary>
        /// <param name="dueTime">Indicates when the timer should start triggering</param>
        /// <param name="period">The time break between successive triggers during runtime</param>
        /// <returns>True to indicate successful operation</returns>
        bool Change(long dueTime, long period);

        /// <summary>
        /// This method is used to change the values for the Change and Due Time of the timer.
        /// </summary>
        /// <param name="dueTime">Indicates when the timer should start triggering</param>
        /// <param name="period">The time break between successive triggers during runtime</param>
        /// <returns>True to indicate successful operation</returns>
        bool Change(TimeSpan dueTime, TimeSpan period);
    }
}
