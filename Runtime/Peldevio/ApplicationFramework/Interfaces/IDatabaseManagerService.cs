/*
 * Owns one IDatabaseManager, which is created and deleted through explicit calls, and exposes a
 * database backup.
 */
using System;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDatabaseManagerService
    {
        /// <summary>
        /// Marks BackupDatabase as an action named "Backup Database" in DatabaseActionGroup,
        /// referenced as a service.
        /// </summary>
        [Action(Name = "BackupDatabase", ActionName = "Backup Database", Image = "Resources.Database.png", GroupName = "DatabaseActionGroup", ReferenceType = ReferenceType.Service)]
        void BackupDatabase();

        IDatabaseManager DatabaseManager
        {
            get;
        }

        void CreateDatabaseManager();

        void DeleteDatabaseManager();
    }
}
