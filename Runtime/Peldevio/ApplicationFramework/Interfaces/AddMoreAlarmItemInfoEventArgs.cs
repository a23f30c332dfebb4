/*
 * Event data holding one alarm item, fixed in the constructor and exposed through a read-only
 * property.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public class AddMoreAlarmItemInfoEventArgs : EventArgs
    {
        private readonly IAlarmItem m_AlarmItem;

        public IAlarmItem AlarmItem
        {
            get
            {
                return m_AlarmItem;
            }
        }

        public AddMoreAlarmItemInfoEventArgs(IAlarmItem alarmItem)
        {
            m_AlarmItem = alarmItem;
        }
    }
}
