/*
 * Gives the latest daily activation at or before now, at the scheduler job's start time of day.
 */
using System;
using Peldevio.ApplicationFramework.Tools.Scheduler;

internal class DailyJob : Job
{
    public DailyJob(SchedulerJob schedulerJob)
        : base(schedulerJob)
    {
    }

    /// <summary>
    /// Get activation time
    /// </summary>
    protected override DateTime GetActivationTime(DateTime now)
    {
        DateTime dateTime;
        DateTime startTime = m_SchedulerJob.Start;

        dateTime = new DateTime(now.Year, now.Month, now.Day, startTime.Hour, startTime.Minute, startTime.Second);
        // Example: now 08:00, start 09:30; today 09:30 is later, so yesterday 09:30 is returned.
        if (dateTime > now)
            dateTime = dateTime.AddDays(-1);
        return dateTime;
    }
}
