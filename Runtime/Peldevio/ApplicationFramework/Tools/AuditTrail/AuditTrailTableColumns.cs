using Peldevio.ApplicationFramework.Common.Database;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// The columns of the audit trail table, as the audit trail service names them.
    /// </summary>
    internal static class AuditItemTableColumns
    {
        public const string Id = "Id";
    }

    /// <summary>
    /// The columns of the audit trail table qualified by the table's name.
    /// </summary>
    internal static class AuditItemQualifiedColumnNames
    {
        public const string Id = SystemTableNames.AuditTableName + "." + AuditItemTableColumns.Id;
    }

    /// <summary>
    /// The audit trail table's time stamp column (an exported file's name begins with it).
    /// </summary>
    internal static class AuditTrailTableColumns
    {
        public const string Timestamp = SystemTableNames.AuditFields.ENERGISE_TIMESTAMP;
    }
}
