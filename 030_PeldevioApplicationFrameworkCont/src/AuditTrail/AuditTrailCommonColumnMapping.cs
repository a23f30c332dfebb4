namespace Peldevio.ApplicationFramework.Controls.AuditTrail
{
    /// <summary>
    /// The mapping names of the audit trail viewer's columns, as the designer's viewer names its columns (in the same order).
    /// </summary>
    public static class AuditTrailCommonColumnMapping
    {
        public const string Message = "Message";
        public const string CriticalLevel = "Action";
        public const string Author = "ValueBefore";
        public const string Area = "ValueAfter";
        public const string TimeStamp = "TimeStamp";
        public const string UserClass = "UserName";
    }
}
