using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Storage;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// Registers the Database services into the global container that will become available for use in production and development mode.
    /// </summary>
    public class DatabaseTool : ToolBase
    {
        /// <summary>
        /// Initializes the specified service instances / configurations for use in the application.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            
            // This name identifies the tool at runtime.
            Name = "PELDEVIO DATABASE SERVICE";
        }

        /// <summary>
        /// Registers the tool services such as BackupService, ImportExport and CleanupService into the global container. ThisGlobalContainer can then be
        /// accessed in the development and produciton context. 
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Each database service is created once here and shared through the container for both
            // development and production use.
            RegisterService<IDatabaseCleanupService>(new DatabaseCleanupService());
            RegisterService<IStorageTableVersionsServiceCF>(new StorageTableVersionsServiceCF());
            RegisterService<IDatabaseImportExportService>(new DatabaseImportExportService());
            RegisterService<IDatabaseRestoreService>(new DatabaseRestoreService());
            RegisterService<IDatabaseBackupService>(new DatabaseBackupService());
        }
    }
}
