/*
 * Sets up a tool named "Database" that creates and registers one fresh instance of each database
 * service, plus a file selector, when its services are registered.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Storage;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseToolCF : ToolBase
    {
        ///////////////////////////////////////////////////////////////////////////
        // CTOR
        ///////////////////////////////////////////////////////////////////////////
        public DatabaseToolCF()
        {
            Name = "Database";
        }

        protected override void RegisterServices()
        {
            // The base registration runs before the tool's own services are added.
            base.RegisterServices();

            // Each "as" cast gives the argument its interface type. A type-inferring registration
            // call is therefore keyed on that interface, not on the concrete class.
            RegisterService(new DatabaseImportExportServiceCF() as IDatabaseImportExportService);
            RegisterService(new DatabaseBackupService() as IDatabaseBackupService);
            RegisterService(new DatabaseCleanupService() as IDatabaseCleanupService);
            RegisterService(new StorageTableVersionsServiceCF() as IStorageTableVersionsServiceCF);
            RegisterService(new DatabaseRestoreService() as IDatabaseRestoreService);
            // The file selector is registered by this tool alongside the database services.
            RegisterService(new FileSelector.FileSelectorService() as IFileSelectorService);

        }
    }
}
