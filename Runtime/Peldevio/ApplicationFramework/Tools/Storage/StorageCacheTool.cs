/*
 * Registers a single StorageCacheService as the cache service, plus a lazy default storage taken
 * from it for a fixed resolved path. Stopping the tool disposes that service, uninitializing its
 * cached storages, before base shutdown.
 */
using System;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using static Core.Api.Service.ServiceContainerCF;

namespace Peldevio.ApplicationFramework.Tools.Storage;

public class StorageCacheTool : ToolBase
{
    protected override void RegisterServices()
    {
        IStorageCacheService storageCacheService = new StorageCacheService();
        RegisterService<IStorageCacheService>(storageCacheService);

        // The lambda captures the same instance, so the default storage is created and cached in
        // that service on first resolution.
        RegisterServiceLazy<IStorage>(() => storageCacheService.GetStorage(StringResolver.Resolve("", 62750)));
    }

    protected override void Stop()
    {
        var storageCacheService = GetServiceSafe<IStorageCacheService>();
        storageCacheService?.DisposeDisposable();

        base.Stop();
    }
}
