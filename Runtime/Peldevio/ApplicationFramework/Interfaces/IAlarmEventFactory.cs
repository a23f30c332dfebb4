using System.Collections.Generic;
using System;
using System.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// this interface is implemented as a factory to create AlarmEvent objects based on enteries in the database
    /// </summary>
    public interface IAlarmEventFactory
    {
       /// <summary>
        /// creates the alarm events based on alarm event entries
        /// </summary>
        /// <param name="reader">a data reader from the database</param>
        IEnumerable<IAlarmEventEntry> Create(IDataReader reader);

        /// <summary>
        /// Registers a factory for alarm events of the given type name.
        /// </summary>
        void AddAlarmEventTypeProvider(string name, Func<IAlarmEvent> provider);

        IAlarmEvent CreateAlarmEvent(IAlarmEventEntry alarmEventEntry);

    }
}
