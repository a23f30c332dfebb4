/*
 * Gives the latest hourly activation at or before now, using the minute and second of the
 * scheduler job's start time with the current date and hour.
 */
using System;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.Scheduler;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public class EveryHourJob : Job
    {              
        public EveryHourJob(SchedulerJob schedulerJob)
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

            dateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, startTime.Minute, startTime.Second);
            // Example: now 10:20 with start minute 45 builds 10:45, which is later, so 09:45 is
            // returned.
            if (dateTime > now)
                dateTime = dateTime.AddHours(-1);
            return dateTime;
        }
    }
}
