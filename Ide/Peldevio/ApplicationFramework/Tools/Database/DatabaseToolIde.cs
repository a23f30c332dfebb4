/*
 * Adds the database tool to the IDE. Service registration installs a backup service, a storage
 * source service built from the project manager, and a storage table versions service, then
 * attaches a validator to the backup service. Init adds four database service interfaces as action
 * types through a lazily resolved action service and registers three storage-client system tags.
 * The class attributes declare the tool dependent on the project manager and system tag tools,
 * whose services it looks up here.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.SystemTag;
using Core.Api.DI;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Tools.Database.BackupDatabases;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    [PeldevioTool]
    [DependentUpon(typeof(ProjectManager.ProjectManager), typeof(SystemTagToolIde))]
    public class DatabaseToolIde : ToolBaseIde
    {
        private readonly Core.Api.Utilities.ILazy<IActionService> _actionService;

        #region Constructor

        /// <summary>
        /// Hands over a lazy wrapper, so the action service is fetched only when Init first reads
        /// Value.
        /// </summary>
        public DatabaseToolIde() : this(GetServiceLazy<IActionService>())
        {
            Name = GetType().FullName;
        }

        /// <summary>
        /// Lets callers supply the action service, for example a substitute in tests.
        /// </summary>
        public DatabaseToolIde(Core.Api.Utilities.ILazy<IActionService> actionService)
        {
            Name = GetType().FullName;
            _actionService = actionService;
        }

        #endregion  Constructor

        protected override void Init()
        {
            base.Init();

            _actionService.Value.AddActionTypeFromTool(typeof(IDatabaseRestoreService));
            _actionService.Value.AddActionTypeFromTool(typeof(IDatabaseBackupService));
            _actionService.Value.AddActionTypeFromTool(typeof(IDatabaseImportExportService));
            _actionService.Value.AddActionTypeFromTool(typeof(IDatabaseCleanupService));
            SystemTagService.Register(StorageClientToolCF.ErrorMessageTagInfo);
            SystemTagService.Register(StorageClientToolCF.MaxSizeExceeded);
            SystemTagService.Register(StorageClientToolCF.ErrorActiveTagInfo);
        }

        /// <summary>
        /// Looked up on every access and not cached.
        /// </summary>
        private ISystemTagServiceIde SystemTagService
        {
            get { return GetService<ISystemTagServiceIde>(); }
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService<IDatabaseBackupService>(new DatabaseBackupService());
            RegisterService<IStorageSourceServiceIde>(new StorageSourceServiceIde(GetService<IProjectManager>()));
            RegisterService<IStorageTableVersionsServiceIde>(new StorageTableVersionsServiceIde());

            // Must come after the backup service is registered above, or this lookup would not
            // find it.
            GetService<IDatabaseBackupService>().RegisterActionValidator(DatabaseBackupActionValidator.CanEnableBrowseButton);
        }
    }
}
