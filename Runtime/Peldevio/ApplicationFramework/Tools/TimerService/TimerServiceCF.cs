/*
 * Keeps one ITimerEvent per interval in milliseconds, so callbacks asking for the same interval
 * share a single timer. Register creates the event on first use through the overridable
 * CreateTimerEvent and attaches the callback. Unregister detaches it, and when the event's count
 * falls to zero it disposes the event and removes the entry. Dispose releases every timer event
 * and clears the map.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TimerService
{
    public class TimerServiceCF : ITimerService, IDisposable
    {
        #region Construct / Destruct / Init

        public TimerServiceCF()
        {
            m_TimerAlarms = new Dictionary<int, ITimerEvent>();
        }

        #endregion

        /// <summary>
        /// A second callback for 500 ms reuses the existing entry rather than creating another
        /// timer.
        /// </summary>
        protected virtual void Register(int milliSeconds, Action<int, bool> callback)
        {
            if (!m_TimerAlarms.ContainsKey(milliSeconds))
            {
                var timerEvent = CreateTimerEvent(milliSeconds);
                m_TimerAlarms.Add(milliSeconds, timerEvent);
            }

            m_TimerAlarms[milliSeconds].Tick += callback;
        }

        protected virtual void Unregister(int milliSeconds, Action<int, bool> callback)
        {
            if (!m_TimerAlarms.ContainsKey(milliSeconds))
            {
                return;
            }

            var timerEvent = m_TimerAlarms[milliSeconds];

            if (timerEvent != null)
            {
                timerEvent.Tick -= callback;

                // Removing the entry at zero lets a later Register for this interval start a fresh
                // timer event.
                if (timerEvent.EventCount == 0)
                {
                    ((IDisposable)timerEvent).Dispose();
                    m_TimerAlarms.Remove(milliSeconds);
                }
            }
        }

        /// <summary>
        /// Returns the timer event for a new interval. Whatever this returns must also implement
        /// IDisposable, because Unregister and Dispose cast it.
        /// </summary>
        protected virtual ITimerEvent CreateTimerEvent(int milliSeconds)
        {
            return new TimerEventCF(milliSeconds);
        }

        #region IDisposable Members

        protected virtual void Dispose()
        {
            foreach (var timerEvent in m_TimerAlarms)
            {
                ((IDisposable)timerEvent.Value).Dispose();
            }

            m_TimerAlarms = null;
        }

        #endregion

        #region Fields

        private Dictionary<int, ITimerEvent> m_TimerAlarms;

        #endregion

        void ITimerService.Register(int milliSeconds, Action<int, bool> callback)
        {
            Register(milliSeconds, callback);
        }

        void ITimerService.Unregister(int milliSeconds, Action<int, bool> callback)
        {
            Unregister(milliSeconds, callback);
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
