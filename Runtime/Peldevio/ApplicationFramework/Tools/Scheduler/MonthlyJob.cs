/*
 * Computes the monthly activation time by placing the Start's day and time of day in the current
 * month, or in the previous month when that moment is still ahead.
 */
using System;



namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
#pragma warning disable 1591 // Disable As the type is public and it should be documented, have to disable it for .NET 3.5
    public class MonthlyJob : Job
    {
        #region Constructors

        public MonthlyJob(SchedulerJob schedulerJob)
            : base(schedulerJob)
        {
        }
        #endregion

        protected override DateTime GetActivationTime(DateTime now)
        {
            int day;
            DateTime job;

            DateTime dateToTruncate = m_SchedulerJob.Start;

            
            day = TruncateDaysInMonth(now, dateToTruncate);

            job = new DateTime(now.Year, now.Month, day, dateToTruncate.Hour, dateToTruncate.Minute, dateToTruncate.Second);
            // Example: Start on the 15th at 08:00 and now on the 10th, so this month's moment lies
            // ahead and the 15th of last month is returned.
            if (job > now)
            {
                return job.AddMonths(-1);
            }
            else
            {
                return job;
            }
        }

    }
#pragma warning restore 1591
}
