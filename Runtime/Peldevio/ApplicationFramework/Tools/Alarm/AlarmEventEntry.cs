/*
 * Turns one row of an alarm query into an IAlarmEventEntry by reading its columns through cached
 * ordinals and converting DB nulls with DBNullHelper. Column positions are looked up by name on
 * the first record any instance reads and are kept in static fields, so every later record must
 * have the same column layout. CreateFromRecord(record) fills a new object, not this one; a
 * subclass can override it to pass its own instance to the two-argument overload.
 */
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    using System;
    using System.Data;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Database;

    ///<summary>
    ///Data Container for Alarm Logger. One Instance (= one row) for each occurring event.
    ///</summary>
    public class AlarmEventEntry : IAlarmEventEntry
    {
        /// <summary>
        /// Shared by all instances, and -1 means not yet resolved. Only ordinal_Id is tested, so
        /// all twelve are set together in one pass.
        /// </summary>
        private static int ordinal_Id = -1;
        private static int ordinal_Properties = -1;
        private static int ordinal_Type = -1;
        private static int ordinal_Name = -1;
        private static int ordinal_Condition = -1;
        private static int ordinal_Group = -1;
        private static int ordinal_State = -1;
        private static int ordinal_EventTime = -1;
        private static int ordinal_AcknowledgeTime = -1;
        private static int ordinal_InactiveTime = -1;
        private static int ordinal_SelectList = -1;
        private static int ordinal_DisplayText = -1;

        private Guid id;
        private string alarmEventType;
        private string alarmItemName;
        private AlarmState state;
        private DateTime? activeTime;
        private DateTime? inactiveTime;
        private DateTime? acknowledgeTime;
        private DateTime? normalTime;
        private string dynamicValues;
        private int count;
        private string text;
        private string alarmItemDisplayName;

        protected virtual IAlarmEventEntry CreateFromRecord(IDataRecord record)
        {
            return this.CreateFromRecord(record, new AlarmEventEntry());
        }

        /// <summary>
        /// The target is typed as the interface because the properties are explicit
        /// implementations. GetOrdinal throws if the first record lacks one of these column names.
        /// </summary>
        protected virtual IAlarmEventEntry CreateFromRecord(IDataRecord record, IAlarmEventEntry alarmEventEntry)
        {
            if (ordinal_Id == -1)
            {
                ordinal_Id = record.GetOrdinal("ID");
                ordinal_Properties = record.GetOrdinal("Properties");
                ordinal_Type = record.GetOrdinal("Type");
                ordinal_Name = record.GetOrdinal("Name");
                ordinal_Condition = record.GetOrdinal("Condition");
                ordinal_Group = record.GetOrdinal("Group");
                ordinal_State = record.GetOrdinal("State");
                ordinal_EventTime = record.GetOrdinal("EventTime");
                ordinal_AcknowledgeTime = record.GetOrdinal("AcknowledgeTime");
                ordinal_InactiveTime = record.GetOrdinal("InactiveTime");
                ordinal_SelectList = record.GetOrdinal("SelectList");
                ordinal_DisplayText = record.GetOrdinal("DisplayText");
            }

            // The Guid(string) constructor throws when the text is not in a GUID format, so a row
            // with an unparsable ID fails here.
            alarmEventEntry.Id = new Guid(DBNullHelper.ToStr(record[ordinal_Id]));
            alarmEventEntry.AlarmItemDisplayName = DBNullHelper.ToStr(record[ordinal_DisplayText]);
            alarmEventEntry.ActiveTime = DBNullHelper.ToDateTimeNullable(record[ordinal_EventTime]);
            alarmEventEntry.AlarmEventType = DBNullHelper.ToStr(record[ordinal_Type], "Standard");
            // NormalTime is read from the InactiveTime column, while InactiveTime itself comes
            // from Properties below. Count comes from SelectList and becomes 1 when that column is
            // null.
            alarmEventEntry.NormalTime = DBNullHelper.ToDateTimeNullable(record[ordinal_InactiveTime]);
            alarmEventEntry.Count = DBNullHelper.ToInt32(record[ordinal_SelectList], 1);

            // Name is cast directly rather than converted, so a DBNull value throws
            // InvalidCastException and the column must be filled.
            alarmEventEntry.AlarmItemName = (string)record[ordinal_Name];
            alarmEventEntry.DynamicValues = DBNullHelper.ToStr(record[ordinal_Condition]);
            // Parsing is case-sensitive (ignoreCase false). Text that matches no AlarmState member
            // name or number, or is empty, throws.
            alarmEventEntry.State = (AlarmState)Enum.Parse(typeof(AlarmState), DBNullHelper.ToStr(record[ordinal_State]), false);
            alarmEventEntry.Text = DBNullHelper.ToStr(record[ordinal_Group]);
            alarmEventEntry.AcknowledgeTime = DBNullHelper.ToDateTimeNullable(record[ordinal_AcknowledgeTime]);
            alarmEventEntry.InactiveTime = DBNullHelper.ToDateTimeNullable(record[ordinal_Properties]);

            return alarmEventEntry;
        }

        #region IAlarmEventEntry Members

        Guid IAlarmEventEntry.Id { get { return this.id; } set { this.id = value; } }

        string IAlarmEventEntry.AlarmEventType { get { return this.alarmEventType; } set { this.alarmEventType = value; } }

        string IAlarmEventEntry.AlarmItemName { get { return this.alarmItemName; } set { this.alarmItemName = value; } }

        AlarmState IAlarmEventEntry.State { get { return this.state; } set { this.state = value; } }

        DateTime? IAlarmEventEntry.ActiveTime { get { return this.activeTime; } set { this.activeTime = value; } }

        DateTime? IAlarmEventEntry.InactiveTime { get { return this.inactiveTime; } set { this.inactiveTime = value; } }

        DateTime? IAlarmEventEntry.AcknowledgeTime { get { return this.acknowledgeTime; } set { this.acknowledgeTime = value; } }

        DateTime? IAlarmEventEntry.NormalTime { get { return this.normalTime; } set { this.normalTime = value; } }

        string IAlarmEventEntry.DynamicValues { get { return this.dynamicValues; } set { this.dynamicValues = value; } }

        int IAlarmEventEntry.Count { get { return this.count; } set { this.count = value; } }

        string IAlarmEventEntry.Text { get { return this.text; } set { this.text = value; } }

        string IAlarmEventEntry.AlarmItemDisplayName { get { return this.alarmItemDisplayName; } set { this.alarmItemDisplayName = value; } }

        /// <summary>
        /// Routes the interface call to the virtual method, so a subclass override applies when the
        /// factory calls through the interface.
        /// </summary>
        IAlarmEventEntry IAlarmEventEntry.CreateFromRecord(IDataRecord record) => this.CreateFromRecord(record);

        #endregion IAlarmEventEntry Members
    }
}
