using System;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public class YearlyJob : Job
    {

        public YearlyJob(SchedulerJob schedulerJob)
            : base(schedulerJob)
        {
        }
        protected override DateTime GetActivationTime(DateTime now)
        {
            DateTime activationTime;
            {
                //gets the Time of the job
                DateTime jobTime = m_SchedulerJob.Start;

                //set the activation time to the job date
                int truncatedDays;

                truncatedDays = TruncateDaysInMonth( now, jobTime );

                activationTime = new DateTime ( now.Year, jobTime.Month, truncatedDays, jobTime.Hour, jobTime.Minute, jobTime.Second );

                //the activation time has not been reached yet, take the one of the previous year
                if (activationTime > now)
                {
                    activationTime = activationTime.AddYears (-1);
                }

                return activationTime;
            }
        }
    }
}
