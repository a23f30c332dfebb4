/*
 * When services are registered, gets the SQLite provider from the platform factory and registers
 * it with the storage service. The tool is declared dependent on StorageToolCF.
 */
namespace Storage.Providers.SQLiteDatabase
{
  using System.Diagnostics.CodeAnalysis;
  using Core.Api.Tools;
  using Core.Api.DI.PlatformFactory;
  using Core.Api.Service;
  using Peldevio.ApplicationFramework.Storage.Common;
  using Storage.Tools;

  [DependentUpon(typeof(StorageToolCF))]
  public sealed class SQLiteDatabaseToolCF : ToolBase
  {
    protected override void RegisterServices()
    {
      var sqLiteStorageProvider = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ISQLiteStorageProvider>();
      base.GetService<IStorageService>().RegisterStorageProvider(sqLiteStorageProvider);
    }
  }
}
