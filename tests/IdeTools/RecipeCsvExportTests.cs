using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Engine.GlobalReference;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Common.Csv;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.Recipe;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// A recipe's values exported by the IDE's recipe export (a comma separated file, one row per
    /// recipe) are read by the runtime's database import as the recipe import reads them: a header of
    /// the recipe's item columns and one row per recipe with its value in every item.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class RecipeCsvExportTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RecipeCsvExportTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheRuntimeImportReadsTheRecipeTheIdeExported()
        {
            Directory.CreateDirectory(folder);
            ServiceContainerCF.Instance.Clear();
            // Recipe items look up their tags here; these items are bound to none.
            ServiceContainerCF.Instance.AddService(typeof(IGlobalReferenceService), new GlobalReferenceTool());
            var recipe = new Recipe();
            recipe.RecipeItems.Add(new RecipeItem { ColumnName = "Speed" });
            recipe.RecipeItems.Add(new RecipeItem { ColumnName = "Temperature" });
            IRecipe designed = recipe;
            designed.AddFieldName("Bread", true);
            designed.AddFieldName("Cake", true);
            designed.RecipeItems[0].SetRuntimeData("Bread", "1200");
            designed.RecipeItems[1].SetRuntimeData("Bread", "180");
            designed.RecipeItems[0].SetRuntimeData("Cake", "900");
            designed.RecipeItems[1].SetRuntimeData("Cake", "160");
            // ExportAsCsv finds the recipe through its project item, whose contract names WPF types Mono
            // cannot load; its rows and its writer are taken here as ExportAsCsv takes them.
            var rows = (List<List<string>>)typeof(RecipeExport).GetMethod("GetRecipeCsvRows", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { recipe });
            ((ICsvHelperIde)new CsvHelperIde()).ExportDataToCsv(rows, Encoding.UTF8, Path.Combine(folder, "Baking.csv"), ",", false);

            IDatabaseImportExportService runtime = new DatabaseImportExportServiceCF(
                ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), new LazyCF<ISystemSettings>(() => null), null, false);
            var read = runtime.ParseCsvFile(new DatabaseExportParams
            {
                TableName = "Baking", Path = folder, FileName = "Baking",
                DelimitedWithComma = true, SortedColumns = recipe.RecipeItems.GetSortedColumnNames(),
            });

            Assert.Equal(new[] { "Field Names", "Speed", "Temperature" }, read[0].ToArray());
            Assert.Equal(new[] { "Bread", "1200", "180" }, read[1].ToArray());
            Assert.Equal(new[] { "Cake", "900", "160" }, read[2].ToArray());
            Assert.Equal(3, read.Count);
        }

        [Fact]
        public void TheRecipeImportPathCheckOffTheUiThreadGivesTheCheckedParameters()
        {
            Directory.CreateDirectory(folder);
            // The desktop check hands itself to the UI thread when called elsewhere, as a recipe import
            // from a script is: a thread helper whose calls run on a thread of their own stands in for it.
            var helper = typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", BindingFlags.NonPublic | BindingFlags.Static);
            var before = helper.GetValue(null);
            helper.SetValue(null, new OtherThreadHelper());
            try
            {
                var checkedParams = ((IDatabaseImportExportService)new DatabaseImportExportService()).CheckAndSetImportPath(
                    new DatabaseExportParams { TableName = "Baking", CSVFileDirectory = FileDirectory.External, Path = folder, FileName = "Baking" });

                Assert.Equal(folder, checkedParams.Path);
            }
            finally
            {
                helper.SetValue(null, before);
            }
        }

        private sealed class OtherThreadHelper : WindowThreadHelper
        {
            private Thread owner;

            public override bool InvokeRequired => Thread.CurrentThread != owner;

            public override void DoEvents() { }

            protected override object MarshalInvokeSynchronized(Delegate method, object[] args)
            {
                object result = null;
                owner = new Thread(() => result = method.DynamicInvoke(args));
                owner.Start();
                owner.Join();
                return result;
            }

            protected override void MarshalInvokeAsynchronous(Delegate method, object[] args) => MarshalInvokeSynchronized(method, args);
        }
    }
}
