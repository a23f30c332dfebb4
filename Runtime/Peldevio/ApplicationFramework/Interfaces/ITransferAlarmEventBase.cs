using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This is the shared base of ITransferAlarmEvent and ITransferAlarmStorableItem, holding what
    /// both carry.
    /// </summary>
    public interface ITransferAlarmEventBase : IAlarmEventBase
    {
        Guid GuiId { get; set; }

        string Text { get; set; }

        /// <summary>
        /// Alarmgroupname which is written into database
        /// </summary>
        string AlarmGroupName { get; set; }

        /// <summary>
        /// Displayname of AlarmItem, resolved outside (on Target side or on Client side)
        /// </summary>
        string AlarmItemDisplayName { get; set; }

        /// <summary>
        /// Actual state time for log views in alarm poup screens
        /// </summary>
        DateTime? ActualStateTime { get; }

        /// <summary>
        /// How may times did this alarm occur (LDM Poup)
        /// </summary>
        int Count { get; set; }
        
        /// <summary>
        /// Short text form of the event, for example for logs or lists.
        /// </summary>
        string ToShortString();

    }
}
