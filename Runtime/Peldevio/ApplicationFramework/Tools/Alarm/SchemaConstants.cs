namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    /// <summary>
    /// The columns of the disabled alarm item table: the storage names each column after the
    /// persisted property of <see cref="AlarmItemEntry"/>.
    /// </summary>
    internal static class SchemaConstants
    {
        public const string PRIMARY_KEY_COLUMN_NAME = "PrimaryKey";
        public const string IS_ENABLED_COLUMN_NAME = "IsEnabled";
        public const string ENABLED_TIME_COLUMN_NAME = "EnabledTime";
        public const string DISABLED_TIME_COLUMN_NAME = "DisabledTime";
    }
}
