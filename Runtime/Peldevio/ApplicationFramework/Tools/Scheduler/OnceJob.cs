/*
 * Runs a SchedulerJob a single time: it activates once, at a check up to Start plus Duration, and
 * a check at or after that end deactivates it and sets JobIsEnded.
 */
using System;



namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
#pragma warning disable 1591 // Disable As the type is public and it should be documented, have to disable it for .NET 3.5
    public class OnceJob : Job
    {
        #region Private members

        /// <summary>
        /// Cleared after the first activation so that later checks do not activate the job again.
        /// </summary>
        private bool m_ReadyToActivate = false;

        #endregion


        #region Constructors

        public OnceJob(SchedulerJob schedulerJob)
            : base(schedulerJob)
        {
            m_ReadyToActivate = true;
        }
        #endregion

        public override void TryActivate(DateTime now)
        {
            if (!m_ReadyToActivate)
            {
                return;
            }

            if (now <= m_SchedulerJob.Start + m_SchedulerJob.Duration)
            {
                m_SchedulerJob.Activate();
                m_ReadyToActivate = false;
            }
        }

        public override void TryDeactivate(DateTime now)
        {
            if (now >= m_SchedulerJob.Start + m_SchedulerJob.Duration)
            {
                m_SchedulerJob.Deactivate();
                // The Scheduler's check loop removes any job whose JobIsEnded is true.
                m_SchedulerJob.JobIsEnded = true;
            }
        }

        protected override DateTime GetActivationTime(DateTime now)
        {
            return m_SchedulerJob.Start;
        }
    }
#pragma warning restore 1591
}
