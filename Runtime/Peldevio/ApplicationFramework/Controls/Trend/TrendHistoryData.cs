using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// Class used for passing in the dates (start date and end date) for history mode
    /// </summary>
    public class TrendHistoryData
    {
        /// <summary>
        /// Contructor. Initialize with the current device time
        /// </summary>
        public TrendHistoryData() : this(ServiceContainerCF.GetService<IDateTimeEditService>())
        {
           
        }

        public TrendHistoryData(IDateTimeEditService dateTimeEditService)
        {
            m_startDate = dateTimeEditService.LocalTime;
            m_endDate = dateTimeEditService.LocalTime;
        }
        #region Properties
        /// <summary>
        /// Start date
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return m_startDate;
            }

            set
            {
                m_startDate = value;
            }
        }
        /// <summary>
        /// End date
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return m_endDate;
            }

            set
            {
                m_endDate = value;
            }
        }

        public TimeSpan TimeRange
        {
            get
            {
                return (StartDate.Ticks >= EndDate.Ticks) ? new TimeSpan(0) : new TimeSpan(EndDate.Ticks - StartDate.Ticks);
            }
        }

        /// <summary>
        /// The time elapsed from the end date to the specified time.
        /// </summary>
        /// <param name="time">The time</param>
        /// <returns>The time elapsed from the end date to the specified time, or zero when no end date is set</returns>
        public TimeSpan GetTimeOffset(DateTime time)
        {
            return (m_endDate == DateTime.MinValue) ? new TimeSpan(0) : time - m_endDate;
        }
        #endregion

        #region Member Variables
        private DateTime m_startDate;
        private DateTime m_endDate;
        #endregion
    }
}
