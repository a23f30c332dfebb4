/*
 * Shares one Windows Forms timer of a fixed interval among any number of Action<int, bool>
 * subscribers. Adding a handler through ITimerEvent.Tick raises a subscriber count and starts the
 * timer, and removing one lowers the count and stops the timer once no delegate is left. Each tick
 * flips an alternating flag and passes the interval and that flag to the subscribers. Dispose
 * stops and releases the timer and drops the holder.
 */
using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TimerService
{
    public class TimerEventCF : ITimerEvent, IDisposable
    {
        /////////////////////////////////////////////////////////////////////////////
        protected TimerEventCF()
        {
        }

        public TimerEventCF(int milliSeconds)
        {
            m_TimerStatus = new TimerHolder(milliSeconds);
        }

        protected int EventCount
        {
            get { return m_EventCount; }
            set { m_EventCount = value; }
        }

        /// <summary>
        /// The count follows every add and remove, duplicate delegates included, and TimerServiceCF
        /// reads it to decide when to dispose. Every add calls StartTimer.
        /// </summary>
        protected virtual event Action<int, bool> Events
        {
            add
            {
                var count = EventCount;

                EventCount = count + 1;

                m_Events += value;

                StartTimer();
            }

            remove
            {
                var count = EventCount;

                EventCount = count - 1;

                m_Events -= value;

                // Stopping depends on the delegate list being empty, not on the count.
                if (m_Events == null)
                {
                    StopTimer();
                }
            }
        }

        protected virtual void StartTimer()
        {
            // The Enabled check keeps OnTimerTick from being attached more than once across
            // repeated adds.
            if ((m_TimerStatus != null) && (!m_TimerStatus.TickTimer.Enabled))
            {
                m_TimerStatus.TickTimer.Tick += OnTimerTick;
                m_TimerStatus.TickTimer.Enabled = true;
            }
        }

        protected virtual void StopTimer()
        {
            if (m_TimerStatus.TickTimer != null)
            {
                m_TimerStatus.TickTimer.Enabled = false;
                m_TimerStatus.TickTimer.Tick -= OnTimerTick;
            }
        }

        protected virtual void DeleteTimer()
        {
            if (m_TimerStatus.TickTimer != null)
            {
                StopTimer();

                m_TimerStatus.TickTimer.Dispose();
                m_TimerStatus.TickTimer = null;

                m_TimerStatus = null;
            }
        }

        /// <summary>
        /// The flag flips before the call, so the first tick delivers true, the second false, and
        /// so on. A Forms timer raises Tick through the UI thread's message loop.
        /// </summary>
        protected virtual void OnTimerTick(object sender, EventArgs e)
        {
            if (m_Events != null)
            {
                m_TimerStatus.isAlternate = !m_TimerStatus.isAlternate;
                m_Events(m_TimerStatus.TickTimer.Interval, m_TimerStatus.isAlternate);
            }
        }

        protected virtual void Dispose()
        {
            DeleteTimer();
        }

        #region ITimerEvent Members

        event Action<int, bool> ITimerEvent.Tick
        {
            add { Events += value; }
            remove { Events -= value; }
        }

        int ITimerEvent.EventCount
        {
            get { return EventCount; }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion

        #region Nested type: TimerHolder

        private class TimerHolder
        {
            public Timer TickTimer;
            public bool isAlternate;

            public TimerHolder(int milliSeconds)
            {
                TickTimer = new Timer {Interval = milliSeconds};
            }
        }

        #endregion

        #region Fields

        protected Action<int, bool> m_Events;

        private TimerHolder m_TimerStatus;
        private int m_EventCount;

        #endregion
    }
}
