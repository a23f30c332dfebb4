using System;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Backs up the runtime databases (alarm log, audit trail, non-volatile) to a target.
    /// </summary>
    public interface IDatabaseBackupService
    {
        /// <summary>
        /// Backs up the chosen databases; source names the target (a Targets value).
        /// </summary>
        void BackupDatabases(bool backupAlarmLogDatabase, bool backupAuditTrailDatabase, bool backupNonVolatileDatabase, string source);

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
