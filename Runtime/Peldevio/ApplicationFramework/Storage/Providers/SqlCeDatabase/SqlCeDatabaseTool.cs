using Core.Api.Tools;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Tools;

namespace Peldevio.ApplicationFramework.Storage.Providers.SqlCeDatabase
{
    /// <summary>
    /// Implements the tool for the provider.
    /// </summary>
    [DependentUpon(typeof(StorageToolCF))]
    public sealed class SqlCeDatabaseTool : ToolBase
    {
        /// <summary>
        /// Registers the services which are provided by the tool.
        /// </summary>
        protected override void RegisterServices()
        {
            GetService<IStorageService>().RegisterStorageProvider(new SqlCeDatabaseProviderCF());
        }
    }
}
