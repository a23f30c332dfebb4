/*
 * Filters trend log entries read from newest to oldest, keeping about one entry per update
 * interval between From and To. The read threshold starts at To and moves back one interval for
 * each accepted entry. When an entry older than From arrives, StopRead tells the reader to stop.
 * After a null or DBNull value is reported through UpdateWithLastValueRead, the next entry no
 * later than To is accepted without further checks.
 */
using System;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    public class TrendLogFilter : ILogFilter
    {
        #region Properties

        protected bool StopRead { get; private set; }

        bool ILogFilter.StopRead
        {
            get { return StopRead; }
        }

        #endregion

        #region Fields

        private readonly long m_FromInTicks;
        private readonly long m_ToInTicks;
        private readonly long m_UpdateIntervalLongInTicks;

        private int m_MaxNumberOfValues;
        private bool m_HasBeenReset;
        /// <summary>
        /// An entry must be at or before this threshold to be accepted; it starts at To.
        /// </summary>
        private long m_NextValueToBeReadInTicks;

        #endregion

        /////////////////////////////////////////////////////////////////////////////
        private TrendLogFilter(long updateIntervalInTicks)
        {
            m_UpdateIntervalLongInTicks = updateIntervalInTicks;
        }

        public TrendLogFilter(
            long updateIntervalInTicks,
            DateTime from, DateTime to, int maxNumberOfValues = 0)
            : this(updateIntervalInTicks)
        {
            m_FromInTicks = from.Ticks;
            m_ToInTicks = to.Ticks;
            m_NextValueToBeReadInTicks = m_ToInTicks;
            m_MaxNumberOfValues = maxNumberOfValues;
        }

        /// <summary>
        /// Example with To at 100 and an interval of 10: 100 is kept (threshold 90), 95 is rejected
        /// and 90 is kept (threshold 80). After a gap, an entry at 50 is kept but the threshold
        /// drops only to 70, so 45 is kept as well, until the threshold catches up.
        /// </summary>
        protected virtual bool UseData(ref DateTime logTime)
        {
            var logTimeValue = logTime.Ticks;

            // Entries newer than To are skipped without changing any state.
            if (IsAfterTo(logTimeValue))
            {
                return false;
            }

            // This path skips the From check and never sets StopRead, so the entry after a null
            // value is kept even when it lies before From.
            if (m_HasBeenReset)
            {
                m_HasBeenReset = false;
                if (IsNextValueToBeRead(logTimeValue))
                {
                    AdjustValueToBeReadInTicks();
                }
                return true;
            }
            else if (IsBeforeFrom(logTimeValue))
            {
                StopRead = true;
                return false;
            }
            else if (IsNextValueToBeRead(logTimeValue))
            {
                AdjustValueToBeReadInTicks();
                return true;
            }
            return false;
        }

        private bool IsNextValueToBeRead(long logTimeInTicks)
        {
            return logTimeInTicks <= m_NextValueToBeReadInTicks;
        }

        private void AdjustValueToBeReadInTicks()
        {
            m_NextValueToBeReadInTicks -= m_UpdateIntervalLongInTicks;
        }

        private bool IsBeforeFrom(long logTimeInTicks)
        {
            return logTimeInTicks < m_FromInTicks;
        }

        private bool IsAfterTo(long logTimeInTicks)
        {
            return logTimeInTicks > m_ToInTicks;
        }

        /// <summary>
        /// Once set, the reset flag stays until UseData consumes it, so reports made in between are
        /// ignored.
        /// </summary>
        private void OnUpdateWithLastValueRead(object lastReadData)
        {
            if (m_HasBeenReset)
            {
                return;
            }

            var lastValue = lastReadData as ILogData;
            if ((lastValue == null) || DBNullValidation.IsNull(lastValue.LogValue))
            {
                m_HasBeenReset = true;
            }
        }


        bool ILogFilter.UseData(ref DateTime logTime)
        {
            return UseData(ref logTime);
        }

        void ILogFilter.UpdateWithLastValueRead(object lastReadData)
        {
            OnUpdateWithLastValueRead(lastReadData);
        }

        #region ILogFilter Members

        DateTime ILogFilter.From
        {
            get { return new DateTime(m_FromInTicks); }
        }

        DateTime ILogFilter.To
        {
            get { return new DateTime(m_ToInTicks); }
        }

        int ILogFilter.MaxNumberOfValues
        {
            get { return m_MaxNumberOfValues; }
            set { m_MaxNumberOfValues = value; }
        }

        #endregion
    }
}
