/*
 * Holds a scheduler job's name, period, start and stop times and day of week, both as public
 * properties and through ISchedulerJobBase, whose members forward to them. A new job takes its
 * times and day from one local-time reading of the date/time edit service. The parameterless
 * constructor fetches that service from the service container; the other takes it directly.
 */
using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    public class SchedulerJobSerializable : ISchedulerJobBase
    {
        #region Fields

        private string m_name;
        private string m_period;
        private DateTime m_startTime;
        private DateTime m_stopTime;
        private DayOfWeek m_day;

        #endregion
        #region Construction

        /// <summary>
        /// Requires the service container to hold an IDateTimeEditService.
        /// </summary>
        public SchedulerJobSerializable()
            :this(ServiceContainerCF.GetService<IDateTimeEditService>())
        {
        }

        public SchedulerJobSerializable(IDateTimeEditService dateTimeEditService)
        {
            // One reading feeds Day, start and stop, so they agree; e.g. a Tuesday 09:30 reading
            // gives Day Tuesday and both times 09:30.
            DateTime now = dateTimeEditService.LocalTime;
            // Name and Period start empty rather than null.
            m_name = string.Empty;
            Period = string.Empty;
            Day = now.DayOfWeek;
            m_startTime = now; 
            m_stopTime = now;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Name is marked as not supporting multi-edit, unlike the other properties, which carry no
        /// such attribute.
        /// </summary>
        [SupportMultiEdit(false)]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public DateTime StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        public DateTime StopTime
        {
            get { return m_stopTime; }
            set { m_stopTime = value; }
        }

        public string Period
        {
            get { return m_period; }
            set { m_period = value; }
        }

        /// <summary>
        /// Day is stored separately from StartTime, so setting one leaves the other unchanged.
        /// </summary>
        public DayOfWeek Day
        {
            get { return m_day; }
            set { m_day = value;}
        }

        #endregion



        #region ISchedulerJobBase Members

        /// <summary>
        /// Each explicit member forwards to the public property, so both paths read and write the
        /// same fields.
        /// </summary>
        string ISchedulerJobBase.Name 
        { 
            get { return Name; }
            set { Name = value; } 
        }

        string ISchedulerJobBase.Period
        { 
            get { return Period; }
            set { Period = value; } 
        }

        DateTime ISchedulerJobBase.StartTime
        { 
            get { return StartTime; }
            set { StartTime = value; } 
        }

        DateTime ISchedulerJobBase.StopTime
        { 
            get { return StopTime; }
            set { StopTime = value; } 
        }

        DayOfWeek ISchedulerJobBase.Day
        { 
            get { return Day; }
            set { Day = value; }
        }

        #endregion
    }

}
