/*
 * Keyed store of alarm item entries that can be persisted to storage, counts disabled alarms and
 * raises DataLoaded for loaded data.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmItemRepository
    {
        bool Loaded { get; set; }
        bool AutomaticallyPersistToStorage { get; set; }
        int NumberOfDisabledAlarms { get; }

        void PersistToStorage();

        void Add(IAlarmItemEntry alarmItemEntry);

        bool ContainsKey(object name);

        IAlarmItemEntry this[object name] { get; }

        event EventHandler DataLoaded;
    }
}
