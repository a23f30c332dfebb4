namespace Peldevio.ApplicationFramework.Tools.Alarm.PropertyPages
{
    /// <summary>
    /// The alarm server properties the general page binds to tags: each selector is named after the
    /// property it binds, and the binding is kept under the same name.
    /// </summary>
    internal static class LocalizationTool
    {
        public const string QueryRemoteExpression = AlarmConstants.IsAcknowledgePropertyName;
        public const string EnableDisableExpression = AlarmConstants.IsEnabledPropertyName;
        public const string ClearAlarmsExpression = AlarmConstants.IsClearedPropertyName;

        public static string QueryRemoteName()
        {
            return QueryRemoteExpression;
        }

        public static string ClearAlarmsName()
        {
            return ClearAlarmsExpression;
        }

        public static string EnableDisableName()
        {
            return EnableDisableExpression;
        }
    }
}
