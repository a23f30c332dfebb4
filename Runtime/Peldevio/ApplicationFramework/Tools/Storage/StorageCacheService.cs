/*
 * Caches storage instances under a key built from the storage path and the current provider
 * settings' display name. Each storage is created on first request through the storage service and
 * registered with the storage client service. Settings come from the constructor or are fetched
 * from the application's project settings on first use. Cache lookups, additions and removals
 * share one lock, and removal or disposal uninitializes each affected storage before dropping it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Settings;
using static System.StringComparison;
using static Core.Api.Service.ServiceContainerCF;

namespace Peldevio.ApplicationFramework.Tools.Storage;

public sealed class StorageCacheService : IStorageCacheService, IDisposable
{
    private readonly object lockObject;
    private readonly Dictionary<string, IStorage> storageCollection;
    private readonly ILazy<IStorageService> storageServiceLazy;
    private readonly ILazy<IStorageClientService> storageClientServiceLazy;
    /// <summary>
    /// Not readonly because storageSettings fills it lazily when no settings were passed in.
    /// </summary>
    private IStorageProviderSettings settings;

    public StorageCacheService()
        : this(GetServiceLazy<IStorageService>(), GetServiceLazy<IStorageClientService>())
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor first so the lazies, cache and lock exist before
    /// settings is assigned.
    /// </summary>
    public StorageCacheService(IStorageProviderSettings settings)
        : this()
    {
        this.settings = settings;
    }

    private StorageCacheService(ILazy<IStorageService> storageServiceLazy,
        ILazy<IStorageClientService> storageClientServiceLazy)
    {
        this.storageServiceLazy = storageServiceLazy;
        this.storageClientServiceLazy = storageClientServiceLazy;
        storageCollection = [];
        lockObject = new object();
    }

    /// <summary>
    /// The storage service is resolved on first use, not at construction.
    /// </summary>
    private IStorageService storageService => storageServiceLazy.Value;

    private IStorageProviderSettings storageSettings
    {
        get
        {
            // The application-wide settings are read once and kept; if they are null too, makeKey
            // later throws when it reads DisplayName.
            if (settings == default)
            {
                settings = PeldevioApplication.ProjectStorageProviderSettings;
            }

            return settings;
        }
    }

    /// <summary>
    /// Creates and caches the storage if needed, then returns null when that storage does not
    /// implement the legacy interface.
    /// </summary>
    private IDatabaseManagerLegacy getDatabaseManagerLegacy(string storagePath)
    {
        return getStorage(storagePath) as IDatabaseManagerLegacy;
    }

    private static bool isTransfer(string storagePath)
    {
        return storagePath.Equals(StringResolver.Resolve("", 60186), OrdinalIgnoreCase);
    }

    private IStorage getStorage(string storagePath)
    {
        if (string.IsNullOrEmpty(storagePath))
        {
            throw new ArgumentException(StringResolver.Resolve("", 58916), StringResolver.Resolve("", 58260));
        }

        // The same path under settings with a different display name gets its own cache entry and
        // storage.
        var key = makeKey(storagePath, storageSettings);

        IStorage storageCached;
        lock (lockObject)
        {
            // Creation, InitStorage and the add all run under the lock, so two callers with the
            // same key cannot both create a storage; if creation or init throws, nothing is
            // cached.
            if (!storageCollection.TryGetValue(key, out storageCached))
            {
                ILocallyHostedStorageProviderSettings localStorageSettings =
                    getLocallyHostedStorageProviderSettings(storagePath);

                // When the provider settings are locally hosted, a per-path copy is used for this
                // storage instead of the shared settings.
                storageCached = storageService.CreateStorage(storagePath, localStorageSettings ?? storageSettings);
                storageClientServiceLazy.Value.InitStorage(storageCached);

                storageCollection.Add(key, storageCached);
            }
        }

        return storageCached;
    }

    private ILocallyHostedStorageProviderSettings getLocallyHostedStorageProviderSettings(
        string storagePath)
    {
        string rootDirectory;

        // Settings that are not locally hosted yield null, and the caller then falls back to the
        // shared settings.
        if (storageSettings is not ILocallyHostedStorageProviderSettings localStorageSettings)
        {
            return default;
        }

        // Works on a copy so the per-path CheckMaxSize and default root never change the shared
        // settings; the size check is on only for the path isTransfer matches.
        var localProjectStorageSettings = new LocallyHostedProjectStorageProviderSettings(localStorageSettings)
        {
            CheckMaxSize = isTransfer(storagePath)
        };
        if (String.IsNullOrEmpty(localProjectStorageSettings.RootDirectory))
        {
            // With no root configured, the directory of the executing assembly's first module file
            // becomes the root.
            rootDirectory = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            localProjectStorageSettings.RootDirectory = Path.GetDirectoryName(rootDirectory);
        }

        return localProjectStorageSettings;
    }

    private void removeStorage(string storagePath)
    {
        IStorage tmpStorage;
        if (String.IsNullOrEmpty(storagePath))
        {
            throw new ArgumentException(StringResolver.Resolve("", 58337), StringResolver.Resolve("", 61584));
        }

        var key = makeKey(storagePath, storageSettings);

        lock (lockObject)
        {
            // An unknown key is a no-op, so removing twice is harmless.
            if (!storageCollection.TryGetValue(key, out tmpStorage))
            {
                return;
            }

            storageClientServiceLazy.Value.UnInitStorage(tmpStorage);
            storageCollection.Remove(key);
        }
    }

    private static string makeKey(string storagePath, IStorageProviderSettings storageSettings)
    {
        // Argument 0 is the path and argument 1 the display name, placed by the resolved format
        // string.
        return string.Format(CultureInfo.InvariantCulture, StringResolver.Resolve("", 59488), storagePath, storageSettings.DisplayName);
    }

    private void Dispose(bool disposing)
    {
        // No finalizer calls this with false, so only the public Dispose releases storages.
        if (!disposing)
        {
            return;
        }

        lock (lockObject)
        {
            foreach (IStorage storage in storageCollection.Values)
            {
                storageClientServiceLazy.Value.UnInitStorage(storage);
            }

            storageCollection.Clear();
        }
    }

    IStorage IStorageCacheService.GetStorage(string path) => getStorage(path);

    IDatabaseManagerLegacy IStorageCacheService.GetDatabaseManagerLegacy(string path) => getDatabaseManagerLegacy(path);

    void IStorageCacheService.RemoveStorage(string path) => removeStorage(path);

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
