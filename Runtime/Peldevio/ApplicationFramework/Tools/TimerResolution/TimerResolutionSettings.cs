/*
 * Carries two fixed flags as one value, whether to change the timer resolution and whether to
 * busy-wait; readonly fields set only by the constructor.
 */
namespace Peldevio.ApplicationFramework.Tools.TimerResolution
{
    public struct TimerResolutionSettings
    {
        public readonly bool ChangeTimerResolution;
        public readonly bool BusyWait;

        ///////////////////////////////////////////////////////////////////////////////
        public TimerResolutionSettings(bool changeTimerResolution, bool busyWait)
        {
            ChangeTimerResolution = changeTimerResolution;
            BusyWait = busyWait;
        }
    }
}
