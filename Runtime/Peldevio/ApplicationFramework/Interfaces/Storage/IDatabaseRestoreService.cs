using Peldevio.ApplicationFramework.Storage.Common;
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// IDatabaseRestoreService interface
    /// Provides methods to restore databases.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IDatabaseRestoreService
    {
        /// <summary>
        /// Restores the databases, but does NOT restart the system.
        /// </summary>
        /// <param name="mainDatabase"> Restore main database </param>
        /// <param name="nonVolatileDatabase"> Restore non volatile database </param>
        [Action(
            Name = "RestoreDatabases",
            ActionName = "Restore Databases",
            Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Database.png",
            GroupName = "DatabaseActionGroup",
            ReferenceType = ReferenceType.Service,
            EditorTypeName = "Peldevio.ApplicationFramework.Tools.Database.RestoreDatabases.RestoreDatabasesActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
            KeyPanelIsSupported = KeyPanelSupport.Supported,
            HeadlessIsSupported = HeadlessSupport.HeadlessAndDisplaysSupported)]
        void RestoreDatabases(bool mainDatabase, bool nonVolatileDatabase);

        /// <summary>
        /// Check if the ResetToLastUserSettings option is set and if so perform the appropriate database restoration.
        /// </summary>
        /// <param name="storage">The list of storage.</param>
        void CheckAndPerformUserTriggeredRestore(IEnumerable<IStorage> storage);
    }
}
