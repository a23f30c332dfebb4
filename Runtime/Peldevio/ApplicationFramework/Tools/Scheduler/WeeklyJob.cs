using System;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public class WeeklyJob : Job
    {
        private const int DaysInWeek = 7;
        public WeeklyJob(SchedulerJob schedulerJob)
            : base(schedulerJob)
        {
            
        }
        protected override DateTime GetActivationTime(DateTime now)
        {
            //gets the Time of the job
            var jobTime = m_SchedulerJob.Start;

            //set the activation time to today at the time of the job
            var activationTime = new DateTime (now.Year, now.Month, now.Day, jobTime.Hour, jobTime.Minute, jobTime.Second);

            if (activationTime.DayOfWeek != jobTime.DayOfWeek)
            {
                //step back to the last day matching the day of the job
                while (activationTime.DayOfWeek != jobTime.DayOfWeek)
                {
                    activationTime = activationTime.AddDays(-1);
                }

                return activationTime;
            }

            //the time of today has not been reached yet, take the one of the previous week
            if (activationTime > now)
            {
                activationTime = activationTime.AddDays( -DaysInWeek );
            }

            return activationTime;
        }
    }
}
