/*
 * Bundles the start and end times, update interval, history-mode flag and value limit that are
 * handed between the trend visualization and its data provider. Every field is set once in the
 * constructor and exposed only through getters, so a value can't change after it is built.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// Unequivocal struct for encapsulation of values to be passed between TrendVisualization and the DataProvider.
    /// </summary>
    public struct TrendHistoryParameters
    {
        private readonly DateTime m_StartTime;
        private readonly DateTime m_EndTime;
        private readonly int m_UpdateInterval;
        private readonly bool m_IsHistoryMode;
        private readonly int m_MaxNumberOfValues;

        /// <summary>
        /// No range checks are made, so an end time earlier than the start time or a negative
        /// interval is stored as given.
        /// </summary>
        public TrendHistoryParameters(DateTime startTime, DateTime endTime, int updateInterval, 
            bool isHistoryMode, int maxNumberOfValues)
        {
            m_StartTime = startTime;
            m_EndTime = endTime;
            m_UpdateInterval = updateInterval;
            m_IsHistoryMode = isHistoryMode;
            m_MaxNumberOfValues = maxNumberOfValues;
        }

        public readonly DateTime StartTime
        {
            get
            {
                return m_StartTime;
            }
        }

        public readonly DateTime EndTime
        {
            get
            {
                return m_EndTime;
            }
        }

        public readonly int UpdateInterval
        {
            get
            {
                return m_UpdateInterval;
            }
        }

        public readonly bool IsHistoryMode
        {
            get
            {
                return m_IsHistoryMode;
            }
        }

        public readonly int MaxNumberOfValues {
            get { return m_MaxNumberOfValues; }
        }
    }
}
