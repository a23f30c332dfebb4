/*
 * Builds alarm entries from a data reader, and alarm events from type names, through provider
 * delegates registered by name. For each row the Type column picks a provider, and the IAlarmEvent
 * it returns names the entry class, which is instantiated and asked to read the row. Providers
 * must be registered before Create or CreateAlarmEvent, since an unknown name throws on lookup.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using log4net;
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Peldevio.ApplicationFramework.Tools;

    public class AlarmEventFactory : IAlarmEventFactory
    {
        /// <summary>
        /// Keys are the names stored in the Type column. Dictionary.Add rejects a duplicate name.
        /// </summary>
        private readonly Dictionary<string, Func<IAlarmEvent>> alarmEventTypeProviders;
        private static readonly ILog _log = LogManager.GetLogger(typeof(AlarmEventFactory));

        public AlarmEventFactory()
        {
            this.alarmEventTypeProviders = new Dictionary<string, Func<IAlarmEvent>>();
        }

        public IEnumerable<IAlarmEventEntry> Create(IDataReader reader) => this.CreateCore(reader);

        public IAlarmEvent CreateAlarmEvent(IAlarmEventEntry alarmEventEntry) => this.CreateAlarmEventCore(alarmEventEntry.AlarmEventType);

        private IEnumerable<IAlarmEventEntry> CreateCore(IDataReader reader)
        {
            List<IAlarmEventEntry> list = [];
            // The whole reader is read into a list before returning. A row that throws is logged
            // and left out, and after an exception both error lines are written for that row.
            while (reader.Read())
            {
                IAlarmEventEntry alarmEvent = null;

                try
                {
                    alarmEvent = this.CreateFromReaderRecord(reader);
                    list.Add(alarmEvent);
                }
                catch (Exception ex)
                {
                    _log.Error("Can not create AlarmEvent because the type could not be found. Neither in registered nor in AssemblyTypes. Please check the integrity of the database.", ex);
                }

                if (alarmEvent == null)
                {
                    _log.Error("Can not create AlarmEvent because the type could not be found. Neither in registered nor in AssemblyTypes. Please check the integrity of the database.");
                }
            }

            return list;
        }

        /// <summary>
        /// Shared by all factory instances and separate from the entry's own ordinal cache.
        /// </summary>
        private static int ordinal_Type = -1;

        private IAlarmEventEntry CreateFromReaderRecord(IDataRecord record)
        {
            if (ordinal_Type == -1)
            {
                ordinal_Type = record.GetOrdinal("Type");
            }

            string type;

            if (!record.IsDBNull(ordinal_Type))
            {
                type = record.GetString(ordinal_Type);
            }
            else
            {
                type = new AlarmEvent().AlarmEventType;
            }

            // AlarmEventEntryType needs a public parameterless constructor. A type that is not an
            // IAlarmEventEntry gives null, which the caller logs.
            IAlarmEventEntry alarmEventEntry = Activator.CreateInstance(this.CreateAlarmEventCore(type).AlarmEventEntryType) as IAlarmEventEntry;

            if (alarmEventEntry == null)
            {
                return null;
            }

            return alarmEventEntry.CreateFromRecord(record);
        }

        private IAlarmEvent CreateAlarmEventCore(string alarmEventType)
        {
            // Calls the provider on every lookup and throws KeyNotFoundException for an
            // unregistered name.
            return this.alarmEventTypeProviders[alarmEventType]();
        }

        public void AddAlarmEventTypeProvider(string name, Func<IAlarmEvent> provider)
        {
            this.alarmEventTypeProviders.Add(name, provider);
        }
    }
}
