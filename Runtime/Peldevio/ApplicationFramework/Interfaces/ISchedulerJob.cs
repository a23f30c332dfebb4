using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A timed job that starts and may stop, driven by periodic calls to Check.
    /// </summary>
    public interface ISchedulerJob : IComponent, INotifyPropertyChanged
    {
        string Name { get; set; }
        bool JobIsActivated { get; set; }
        /// <summary>
        /// JobIsEnded is read-only because it follows from the stop time and the current time.
        /// </summary>
        bool JobIsEnded { get; }
        SchedulerJobPeriods Period { get; set; }
        DateTime Start { get; set; }
        /// <summary>
        /// Dates and times are set separately; Start combines them.
        /// </summary>
        DateTime StartDate { get; set; }
        DateTime StartTime { get; set; }
        DateTime StopDate { get; set; }
        DateTime StopTime { get; set; }
        DayOfWeek Day { get; set; }
        string DescriptiveName { get; set; }
        /// <summary>
        /// Duration is tied to the start and stop; StopTimeEnabled controls whether the stop
        /// applies.
        /// </summary>
        TimeSpan Duration { get; set; }

        /// <summary>
        /// Checks whether a job is starting or stopping and does the outstanding actions
        /// specified by the job like executing a function
        /// or setting a value. 
        /// </summary>
        /// <param name="now">Actual time</param>
        void Check(DateTime now);

        string DataConnection { get; set; }
        string ActionName { get; set; }
        bool StopTimeEnabled { get; set; }
    }
}
