/*
 * Event data carrying one IAlarmEventLight, which is set once in the constructor behind a private
 * setter.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class AlarmEventEventArgs : EventArgs
    {
        public IAlarmEventLight AlarmEvent { get; private set; }
	
        public AlarmEventEventArgs(IAlarmEventLight alarmEvent)
        {
            AlarmEvent = alarmEvent;
        }
    }
}
