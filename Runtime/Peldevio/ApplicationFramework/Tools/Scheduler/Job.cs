/*
 * Decides when a SchedulerJob is active: each subclass supplies an activation time for a given
 * moment, and TryActivate and TryDeactivate test that moment against the window of length Duration
 * starting there. TruncateDaysInMonth lets subclasses fit a start day into shorter months.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
#pragma warning disable 1591 // Disable As the type is public and it should be documented, have to disable it for .NET 3.5
    [EditorBrowsable(EditorBrowsableState.Always)]
    public abstract class Job
    {
        protected SchedulerJob m_SchedulerJob;

        public Job(SchedulerJob schedulerJob)
        {
            m_SchedulerJob = schedulerJob;
        }

        public virtual void TryActivate(DateTime now)
        {
            DateTime activationTime = GetActivationTime(now);
            // The window is half-open: with activation at 10:00 and a 30-minute Duration, 10:29
            // activates but 10:30 does not.
            if ((now >= activationTime) && (now < activationTime + m_SchedulerJob.Duration))
            {
                m_SchedulerJob.Activate();
            }
        }

        public virtual void TryDeactivate(DateTime now)
        {
            DateTime activationTime = GetActivationTime(now);
            if (now >= activationTime + m_SchedulerJob.Duration)
            {
                m_SchedulerJob.Deactivate();
            }
        }

        protected abstract DateTime GetActivationTime(DateTime now);

        protected int TruncateDaysInMonth(DateTime targetDate, DateTime dateToTruncate)
        {
            int newDay = 0;
            int oldDay = dateToTruncate.Day;

            // Days up to 28 exist in every month, so they pass through unchanged; start day 31
            // with a February target clamps to 28 or 29.
            if (oldDay > 28)
            {
                newDay = DateTime.DaysInMonth(targetDate.Year, targetDate.Month);
                if (oldDay > newDay) { oldDay = newDay; }
            }
            return oldDay;
        }
    }
#pragma warning restore 1591
}
