/*
 * Runs a cleanup of the storage named "Data.root" unless the application is in simulation mode,
 * where it only shows a translated message box. The parameterless constructor takes both
 * dependencies lazily from the service container, and the other constructor accepts them directly.
 * Subclasses can override StorageName or Storage to clean a different store.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;

using Core.Api.Service;
using Core.Api.Utilities;

using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseCleanupService : IDatabaseCleanupService
    {
        private readonly ILazy<IStorageCacheService> storageCacheService;
        private readonly ILazy<IMessageBoxServiceCF> messageBoxServiceCF;

        public DatabaseCleanupService()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IStorageCacheService>(), ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>())
        {
        }

        public DatabaseCleanupService(ILazy<IStorageCacheService> storageCacheService, ILazy<IMessageBoxServiceCF> messageBoxServiceCF)
        {
            this.storageCacheService = storageCacheService;
            this.messageBoxServiceCF = messageBoxServiceCF;
        }

        public void CleanupDatabase()
        {
            // This check comes first, so in simulation mode the storage is never looked up.
            if (PeldevioApplication.IsInvNextSimulationMode)
            {
                messageBoxServiceCF.Value.Show(TextsCF.NoDatabaseCleanupInSimulationMode.GetTranslation(), "", true);
                return;
            }
            // When the storage reports no cleanup support, the method returns silently without
            // telling the user.
            if (Storage.SupportsCleanup)
            {
                Storage.Cleanup();
            }
        }

        protected virtual string StorageName
        {
            get { return "Data.root"; }
        }

        protected virtual IStorage Storage
        {
            // Each read calls GetStorage again, so CleanupDatabase asks the cache twice, and the
            // lazy cache service is resolved on first use.
            get { return StorageCacheService.GetStorage(StorageName); }
        }

        protected IStorageCacheService StorageCacheService
        {
            get { return storageCacheService.Value; }
        }
    }
}
