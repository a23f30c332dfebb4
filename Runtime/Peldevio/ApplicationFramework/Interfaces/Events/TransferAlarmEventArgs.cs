/*
 * Event data carrying one ITransferAlarmEvent, held in a readonly field behind a get-only
 * property.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class TransferAlarmEventArgs : EventArgs
    {
        readonly ITransferAlarmEvent m_AlarmEvent;

        public TransferAlarmEventArgs(ITransferAlarmEvent alarmEvent)
        {
            this.m_AlarmEvent = alarmEvent;
        }

        public ITransferAlarmEvent AlarmEvent
        {
            get { return m_AlarmEvent; }
        }
    }
}
