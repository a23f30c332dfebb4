/*
 * Event data carrying a sequence of IAlarmEvent. The constructor stores the reference without
 * enumerating or copying it, so a deferred sequence is evaluated each time a handler enumerates
 * it.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class AlarmEventsEventArgs : EventArgs
    {
        public AlarmEventsEventArgs(IEnumerable<IAlarmEvent> alarmEvents)
        {
            AlarmEvents = alarmEvents;
        }

        public IEnumerable<IAlarmEvent> AlarmEvents { get; private set; }
    }
}
