namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Element names the alarm and alarm server converters read from the older designer's project.
    /// </summary>
    internal static class XmlElementNames
    {
        // The alarm's history element, read under this name by the converter tag constants too.
        public const string History = ConverterManager.ConverterTagConstants.AlarmHistory;

        // No code in the repository shows these element names, so each stands for its own member name.
        public const string XET = "XET";
        public const string BinVar = "BinVar";
        public const string RemAck = "RemAck";
        public const string AnaVar = "AnaVar";
        public const string AckNeeded = "AckNeeded";
        public const string RecCount = "RecCount";
        public const string BitOption = "BitOption";
        public const string ScreenNo = "ScreenNo";
        public const string AlaLog = "AlaLog";
        public const string UseTime = "UseTime";
        public const string Ana_Alarm_Val = "Ana_Alarm_Val";
        public const string CurrentAlarm = "CurrentAlarm";
        public const string CurrentAlarmGroup = "CurrentAlarmGroup";
        public const string ModifyRights = "ModifyRights";
        public const string UnAckAlarmGroup = "UnAckAlarmGroup";
        public const string Storage = "Storage";
        public const string AlarmSummariesComponentMode = "AlarmSummariesComponentMode";
        public const string BacklightControl = "BacklightControl";
    }
}
