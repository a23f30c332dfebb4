using System;
using System.IO;
using System.Linq;
using Core.Api.Platform;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Query;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Threading;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools3
{
    /// <summary>
    /// A recipe's rows in the storage the runtime creates, written and read as the recipe's save and
    /// load do: its table made from the template row, a recipe stored under its name with one value
    /// per recipe item, and read back by that name.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class RecipeStorageTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard recipe " + Guid.NewGuid().ToString("N"));
        private readonly StorageCacheService storageCache;

        public RecipeStorageTests()
        {
            Directory.CreateDirectory(rootDirectory);
            ServiceContainerCF.Instance.Clear();

            IStorageService storageService = new StorageServiceCF();
            storageService.RegisterStorageProvider(new SQLiteDatabaseProvider());
            ServiceContainerCF.Instance.AddService(typeof(IStorageService), storageService);
            ServiceContainerCF.Instance.AddService(typeof(IStorageClientService), new ServiceDouble<IStorageClientService>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IScopeService), new ScopeServiceCF());
            // Recipe items look up their tags here; these items are bound to none.
            ServiceContainerCF.Instance.AddService(typeof(IGlobalReferenceService), new GlobalReferenceTool());

            var settings = storageService.CreateProviderSettings("SQLite Database", TargetPlatform.Windows, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = rootDirectory;
            storageCache = new StorageCacheService(settings);
        }

        public void Dispose()
        {
            storageCache.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        private static RecipeItems Items(object speed, object temperature)
        {
            return new RecipeItems(null)
            {
                new RecipeItem { ColumnName = "Speed", Value = speed },
                new RecipeItem { ColumnName = "Temperature", Value = temperature },
            };
        }

        [Fact]
        public void ASavedRecipeIsLoadedAgainByItsNameWithItsItemValues()
        {
            // The recipe's own storage name is one of the code's hidden strings; any name goes through the same cache.
            IStorage storage = ((IStorageCacheService)storageCache).GetStorage("Recipes");
            storage.Scheme.CreateTable(new RecipeField("Baking", "_TEMPLATE_ROW", Items(0, 0.0)));

            storage.Query.Update(new[] { new RecipeField("Baking", "Bread", Items(1200, 180.5)) }, true);
            storage.Query.Update(new[] { new RecipeField("Baking", "Cake", Items(900, 160.0)) }, true);
            // Saving under an existing name replaces that recipe.
            storage.Query.Update(new[] { new RecipeField("Baking", "Bread", Items(1250, 185.0)) }, true);

            ((IStorageCacheService)storageCache).RemoveStorage("Recipes");
            storage = ((IStorageCacheService)storageCache).GetStorage("Recipes");
            var loaded = storage.Query.Select(r => RecipeField.Create(r, "Baking"), "Baking", WhereExpression.Where("FieldName").IsEqualTo("Bread")).ToList();

            var bread = Assert.Single(loaded);
            Assert.Equal("Bread", bread.FieldName);
            Assert.Equal(new[] { "Speed", "Temperature" }, bread.FieldValues.Select(i => i.ColumnName).ToArray());
            Assert.Equal(1250L, Convert.ToInt64(bread.FieldValues[0].Value));
            Assert.Equal(185.0, Convert.ToDouble(bread.FieldValues[1].Value));
            Assert.Equal(2, storage.Query.Count("Baking", WhereExpression.Where("FieldName").IsNotEqualTo("_TEMPLATE_ROW")));
        }
    }
}
