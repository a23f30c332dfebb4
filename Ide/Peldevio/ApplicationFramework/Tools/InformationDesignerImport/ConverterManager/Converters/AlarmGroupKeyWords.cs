namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Value names of an alarm group of the older designer's project: the names
    /// <see cref="ConverterTagConstants"/> reads for the same values.
    /// </summary>
    internal static class AlarmGroupKeyWords
    {
        public const string NAME = ConverterTagConstants.AlarmGroupName;
        public const string ACTIVE_SIGNAL_KEY = ConverterTagConstants.AlarmIOActive;
        public const string UNACKNOWLEDGE_SIGNAL_KEY = ConverterTagConstants.AlarmIOUnAck;
        public const string REMOTE_ACKNOWLEDGE_KEY = ConverterTagConstants.AlarmGroupIOGrpAck;
        public const string BACKCOLOR = ConverterTagConstants.AlarmGroupActiveBgColor;
        public const string COLOR = ConverterTagConstants.AlarmGroupActiveFgColor;
        public const string BACKCOLOR_ACK = ConverterTagConstants.AlarmGroupAckBgColor;
        public const string COLOR_ACK = ConverterTagConstants.AlarmGroupAckFgColor;
        public const string IBACKCOLOR = ConverterTagConstants.AlarmGroupInactiveBgColor;
        public const string ICOLOR = ConverterTagConstants.AlarmGroupInactiveFgColor;
        public const string NORMAL_BACKCOLOR = ConverterTagConstants.AlarmGroupNormalBgColor;
        public const string NORAMLCOLOR = ConverterTagConstants.AlarmGroupNormalFgColor;
    }

    /// <summary>
    /// Names the alarm converters give alarm groups; no code in the repository shows them, so each
    /// stands for its own member name.
    /// </summary>
    internal static class AlarmNameConvention
    {
        public const string ALARM_GROUP_NAME = "ALARM_GROUP_NAME";
        public const string DEFAULT_ALARM_GROUP = "DEFAULT_ALARM_GROUP";
    }
}
