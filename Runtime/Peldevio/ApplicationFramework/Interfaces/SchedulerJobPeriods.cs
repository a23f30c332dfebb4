namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// While a simple timer will do its action every specified inverval,
    /// unchanged by real-time, a scheduling service may run actions at
    /// given clock times, for example, start the scheduled action at
    /// 1:30 PM every day, and stop the scheduled action after 1 hour ended at 2:30 PM.
    /// </summary>
    public enum SchedulerJobPeriods
    {
        /// <summary>
        /// Once runs a single time; the other periods repeat at their named interval.
        /// </summary>
        Once,
        EveryMinute,
        EveryHour,
        Daily,
        Weekly,
        Monthly,
        Yearly,

        /// <summary>
        /// The alarm distributor's routes name the daily and weekly periods so.
        /// </summary>
        Day = Daily,
        WeekFrom = Weekly,

        // The names the scheduler's jobs use.
        Never = 7,
        EveryDay = Daily,
        EveryWeek = Weekly,
        EveryYear = Yearly,
        // The alarm distributor's periodic route job; no code gives its value.
        Periodically = 8
    }
}
