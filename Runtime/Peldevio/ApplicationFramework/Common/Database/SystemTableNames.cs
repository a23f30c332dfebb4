namespace Peldevio.ApplicationFramework.Common.Database
{
    /// <summary>
    /// The names of the tables the runtime keeps for itself, and of their columns.
    /// </summary>
    public static class SystemTableNames
    {
        /// <summary>
        /// The table of the audit trail entries.
        /// </summary>
        public const string AuditTableName = "AuditTrail";

        /// <summary>
        /// The columns of the audit trail table: the persisted properties of an audit entry.
        /// </summary>
        public static class AuditFields
        {
            public const string MESSAGE = "Message";
            public const string DESCRIPTION = "Description";
            public const string OLD_VALUE = "ValueBefore";
            public const string NEW_VALUE = "ValueAfter";
            public const string ENERGISE_TIMESTAMP = "TimeStamp";
            public const string USER_ID = "UserName";
        }
    }
}
