using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.NonVolatile;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using Peldevio.ApplicationFramework.Tools.NonVolatile;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools3
{
    /// <summary>
    /// A non-volatile tag's value kept by the non-volatile service in the "NonVolatile" storage the runtime
    /// creates: written by the service's worker, and read back by the service of the next start.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class NonVolatileStorageTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard non-volatile " + Guid.NewGuid().ToString("N"));
        private readonly StorageCacheService storageCache;

        public NonVolatileStorageTests()
        {
            Directory.CreateDirectory(rootDirectory);
            ServiceContainerCF.Instance.Clear();

            storageCache = Start.SQLiteStorageCache(rootDirectory);
            // The backup service the non-volatile service derives from asks the platform factory for its file paths.
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new ServiceDouble<IPlatformFactoryService>().Service);
            // No controller is connected: the service keeps the values it is given.
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceCF), new ServiceDouble<IOpcClientServiceCF>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
        }

        public void Dispose()
        {
            storageCache.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        private long StoredRows(string tag, string value)
        {
            IStorage storage = ((IStorageCacheService)storageCache).GetStorage("NonVolatile");
            return storage.Query.Count(NonVolatileStorableItem.StorageTableName,
                WhereExpression.Where(NonVolatileStorableItem.TagColumnName).IsEqualTo(tag).And(NonVolatileStorableItem.ValueColumnName).IsEqualTo(value));
        }

        [Fact]
        public void ATagsSavedValueIsLoadedByTheServiceOfTheNextStart()
        {
            var service = new NonVolatileServiceCF();
            INonVolatileService running = service;
            running.Run();
            running.SaveDataItemValue("Speed", typeof(int), new VariantValue(1200));
            running.SaveDataItemValue("Speed", typeof(int), new VariantValue(1250));
            running.SaveDataItemValue("Recipe", typeof(string), new VariantValue("Bread"));

            var watch = Stopwatch.StartNew();
            while ((StoredRows("Speed", "1250") == 0 || StoredRows("Recipe", "Bread") == 0) && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(200);
            }
            ((IDisposable)service).Dispose();

            ((IStorageCacheService)storageCache).RemoveStorage("NonVolatile");
            INonVolatileService nextStart = new NonVolatileServiceCF();
            Assert.Equal(1250, nextStart.LoadDataItemValue("Speed", typeof(int)).Value);
            Assert.Equal("Bread", nextStart.LoadDataItemValue("Recipe", typeof(string)).Value);
            // A value stored for another data type is not handed out.
            Assert.Null(nextStart.LoadDataItemValue("Speed", typeof(string)));
            Assert.Null(nextStart.LoadDataItemValue("Unknown", typeof(int)));
        }

        [Fact]
        public void TheValuesQueuedWhenTheServiceIsDisposedAreStillWritten()
        {
            var service = new NonVolatileServiceCF();
            INonVolatileService running = service;
            running.Run();
            running.SaveDataItemValue("Level", typeof(int), new VariantValue(75));
            ((IDisposable)service).Dispose();

            var watch = Stopwatch.StartNew();
            while (StoredRows("Level", "75") == 0 && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                Thread.Sleep(200);
            }
            Assert.Equal(1, StoredRows("Level", "75"));
        }
    }
}
