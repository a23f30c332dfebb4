/*
 * While registering services, asks the platform factory for an ISQLiteStorageProvider and
 * registers it with the storage service.
 */
namespace Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase
{
    using Core.Api.DI.PlatformFactory;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Peldevio.ApplicationFramework.Storage.Common;
    using Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase;
    using Peldevio.ApplicationFramework.Tools;

    [DependentUpon(typeof(StorageToolCF))]
    public sealed class SQLiteDatabaseToolCF : ToolBase
    {
        protected override void RegisterServices()
        {
            var provider = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ISQLiteStorageProvider>();
            // The cast requires the created provider to also implement IStorageProvider, otherwise
            // it throws InvalidCastException.
            GetService<IStorageService>().RegisterStorageProvider((IStorageProvider)provider);
        }
    }
}
