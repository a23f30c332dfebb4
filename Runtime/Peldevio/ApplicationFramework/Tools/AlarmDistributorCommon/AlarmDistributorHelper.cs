/*
 * Builds alarm transfer objects by copying fields. One method turns a raw alarm event into a
 * transfer event with a fresh GUID. Another clones an existing transfer event and keeps its GUID.
 * A third wraps a transfer event as a storable item for a named table, marked to be distributed.
 * Only the first method mints a GUID, so the copies and stored items made from one transfer event
 * share its GuiId.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon
{
    public static class AlarmDistributorHelper
    {
        /// <summary>
        /// Each call yields a new GuiId, so calling it twice for the same alarm gives two transfer
        /// events with different identities. A null argument throws NullReferenceException on the
        /// first property read.
        /// </summary>
        public static ITransferAlarmEvent CreateTransferAlarmEvent(IAlarmEvent alarmEvent)
        {
            var transferAlarmEvent = new TransferAlarmEvent();
            transferAlarmEvent.GuiId = System.Guid.NewGuid();
            transferAlarmEvent.Id = alarmEvent.Id;
            transferAlarmEvent.AlarmGroupName = alarmEvent.AlarmGroupName;
            transferAlarmEvent.AlarmGroupText = alarmEvent.AlarmGroupText;
            transferAlarmEvent.AlarmItemDisplayName = alarmEvent.AlarmItemDisplayName;
            transferAlarmEvent.State = alarmEvent.State;
            transferAlarmEvent.Text = alarmEvent.Text;
            transferAlarmEvent.Count = alarmEvent.Count;
            transferAlarmEvent.AcknowledgeTime = alarmEvent.AcknowledgeTime;
            transferAlarmEvent.ActiveTime = alarmEvent.ActiveTime;
            transferAlarmEvent.InActiveTime = alarmEvent.InActiveTime;
            transferAlarmEvent.NormalTime = alarmEvent.NormalTime;
            return transferAlarmEvent;
        }

        /// <summary>
        /// GuiId is taken from the source rather than generated, so the result carries the same
        /// identity as the event it was copied from.
        /// </summary>
        public static ITransferAlarmEvent CreateTransferAlarmEvent(ITransferAlarmEventBase source)
        {
            var transferAlarmEvent = new TransferAlarmEvent();
            transferAlarmEvent.GuiId = source.GuiId;
            transferAlarmEvent.Id = source.Id;
            transferAlarmEvent.AlarmGroupName = source.AlarmGroupName;
            transferAlarmEvent.AlarmItemDisplayName = source.AlarmItemDisplayName;
            transferAlarmEvent.State = source.State;
            transferAlarmEvent.Text = source.Text;
            transferAlarmEvent.Count = source.Count;
            transferAlarmEvent.AcknowledgeTime = source.AcknowledgeTime;
            transferAlarmEvent.ActiveTime = source.ActiveTime;
            transferAlarmEvent.InActiveTime = source.InActiveTime;
            transferAlarmEvent.NormalTime = source.NormalTime;
            return transferAlarmEvent;
        }

        /// <summary>
        /// The table name goes only to the constructor; every other value is copied by property
        /// afterwards from the transfer event.
        /// </summary>
        public static ITransferAlarmStorableItem CreateTransferAlarmStorableItem(ITransferAlarmEvent alarmEvent, string tableName)
        {
            var transferAlarmStorableItem = new TransferAlarmStorableItem(tableName);
            transferAlarmStorableItem.GuiId = alarmEvent.GuiId;
            transferAlarmStorableItem.Id = alarmEvent.Id;
            transferAlarmStorableItem.AlarmGroupName = alarmEvent.AlarmGroupName;
            transferAlarmStorableItem.AlarmItemDisplayName = alarmEvent.AlarmItemDisplayName;
            transferAlarmStorableItem.State = alarmEvent.State;
            transferAlarmStorableItem.Text = alarmEvent.Text;
            transferAlarmStorableItem.Count = alarmEvent.Count;
            transferAlarmStorableItem.AlarmGroupName = alarmEvent.AlarmGroupName;
            transferAlarmStorableItem.AcknowledgeTime = alarmEvent.AcknowledgeTime;
            transferAlarmStorableItem.ActiveTime = alarmEvent.ActiveTime;
            transferAlarmStorableItem.InActiveTime = alarmEvent.InActiveTime;
            transferAlarmStorableItem.NormalTime = alarmEvent.NormalTime;
            // Every new storable item starts flagged for distribution; the flag is set here, not
            // read from the event.
            transferAlarmStorableItem.ToBeDistributed = true;
            return transferAlarmStorableItem;
        }
    }
}
