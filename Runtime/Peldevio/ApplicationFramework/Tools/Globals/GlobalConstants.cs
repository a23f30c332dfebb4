namespace Peldevio.ApplicationFramework.Tools.Globals
{
    /// <summary>
    /// Folders, below a backup medium's root, that the audit trail backup dialogs write to.
    /// </summary>
    public static class GlobalConstants
    {
        public const string ExportAuditFolderPath = "AuditTrail";

        public const string BackupRecipeFolderPath = "Backup";
    }
}
