/*
 * Computes a scheduled time from the current time, a job's start time and its period, taking the
 * lower time fields from the start time and the higher ones from now.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Next time
        /// </summary>
        public static DateTime NextTime(DateTime now, DateTime startTime, SchedulerJobPeriods period)
        {
            // An exact match with the start time short-circuits and returns now for every period,
            // including Never.
            if (now == startTime)
            {
                return now;
            }
            // MaxValue stays the result for Never and for any period without its own calculation,
            // including EveryYear and EveryWeek.
            DateTime activationTime = DateTime.MaxValue;
            switch (period)
            {
                case SchedulerJobPeriods.Never:
                    activationTime = DateTime.MaxValue;
                    break;
                case SchedulerJobPeriods.EveryMinute:
                    activationTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, startTime.Second);
                    break;
                case SchedulerJobPeriods.EveryHour:
                    // Example: now 10:20 with start minute 15 builds 10:15, then adds an hour to
                    // give 11:15.
                    activationTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, startTime.Minute, startTime.Second);
                    activationTime = activationTime.AddHours(1);
                    break;
                case SchedulerJobPeriods.EveryDay:
                    activationTime = new DateTime(now.Year, now.Month, now.Day, startTime.Hour, startTime.Minute, startTime.Second);
                    activationTime = activationTime.AddDays(1);
                    break;
                case SchedulerJobPeriods.EveryYear:
                    break;
                case SchedulerJobPeriods.EveryWeek:
                    break;
            }
            return activationTime;
        }
    }
}
