using System;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Backs up the runtime databases (alarm log, audit trail, non-volatile) to a target.
    /// </summary>
    public interface IDatabaseBackupService
    {
        /// <summary>
        /// Backs up the chosen databases; target names the target (a Targets value).
        /// </summary>
        [Action(
            Name = "BackupDatabases",
            ActionName = "Backup Databases",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Database.png",
            GroupName = "DatabaseActionGroup",
            ReferenceType = ReferenceType.Service,
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Database.BackupDatabases.BackupDatabasesActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        void BackupDatabases(bool mainDatabase, bool auditTrail, bool nonVolatileDatabase, string target);

        /// <summary>
        /// Backs up to the file paths given; returns false when none is given or a backup fails.
        /// </summary>
        bool BackupDatabases(DatabaseParams backupDatabasesParams);

        void BackupDatabase();

        void BackupDatabaseForProjectRestore();

        void BackupAllDatabases();

        /// <summary>
        /// The validator decides whether a backup action may run on a new target.
        /// </summary>
        void RegisterActionValidator(Func<object, object, bool> validator);

        /// <summary>
        /// True when no validator is registered.
        /// </summary>
        bool VerifyActionIsValidOnNewTarget(object action, object target);
    }
}
