using Peldevio.ApplicationFramework.Common.Database;

namespace Peldevio.ApplicationFramework.Controls.AuditTrail
{
    /// <summary>
    /// The mapping names of the audit trail viewer's columns, as the designer's viewer names its columns (in the same order).
    /// </summary>
    public static class AuditTrailCommonColumnMapping
    {
        public const string Message = SystemTableNames.AuditFields.MESSAGE;
        public const string CriticalLevel = "Action";
        public const string Author = SystemTableNames.AuditFields.OLD_VALUE;
        public const string Area = SystemTableNames.AuditFields.NEW_VALUE;
        public const string TimeStamp = SystemTableNames.AuditFields.ENERGISE_TIMESTAMP;
        public const string UserClass = SystemTableNames.AuditFields.USER_ID;
    }
}
