/*
 * Keeps counts of active, inactive and acknowledged alarm events, with an Any flag for each and an
 * event per flag carrying ValueChangedEventArgs.
 */
using System;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmServerStateService
    {
        void RegisterAlarmEventState(AlarmState alarmState);
        void UnRegisterAlarmEventState(AlarmState alarmState);
        /// <summary>
        /// Rebuilds the state counts from a whole list of light alarm events rather than single
        /// register calls.
        /// </summary>
        void RecalculateAlarmEventStates(IAlarmEventLight[] alarmEventList);

        event EventHandler<ValueChangedEventArgs> AnyActive;
        event EventHandler<ValueChangedEventArgs> AnyInactive;
        event EventHandler<ValueChangedEventArgs> AnyAcknowledged;

        int NumberOfActive { get; }
        int NumberOfInactive { get; }
        int NumberOfAcknowledged { get; }

        bool IsAnyActive { get; }
        bool IsAnyInactive { get; }
        bool IsAnyAcknowledged { get; }

        /// <summary>
        /// BatchStart and BatchEnd bracket a series of state changes.
        /// </summary>
        void BatchStart();

        void BatchEnd();
    }
}
