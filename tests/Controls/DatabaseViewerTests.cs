using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.DatabaseViewer;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.TouchComboBox;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Xunit;

namespace Tests.Controls
{
    /// <summary>
    /// The database viewer on a screen: a select query sent to it (as a script sends it) is run on the
    /// runtime's SQLite storage and its rows shown in the viewer's grid.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class DatabaseViewerTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard viewer " + Guid.NewGuid().ToString("N"));
        private readonly StorageCacheService storageCache;

        /// <summary>
        /// A row of a project's own table.
        /// </summary>
        private sealed class Equipment : IStorableItem
        {
            [StoragePersist(true, true)]
            public long Id { get; set; }

            [StoragePersist]
            public string Name { get; set; }

            public string TableName => "Equipment";

            public object PrimaryKey => Id;
        }

        /// <summary>
        /// The platform factory of a panel running a project with a database viewer: the candidates the code's
        /// [PlatformFactory] attributes give for Windows CE (the viewer's logic and its table picker's combo box).
        /// </summary>
        private sealed class PlatformFactory : IPlatformFactoryService
        {
            public T Create<T>() where T : class =>
                typeof(T) == typeof(IDatabaseViewerLogic) ? (T)(object)new DatabaseViewerLogic()
                : typeof(T) == typeof(ITouchComboBox) ? (T)(object)new TouchComboBoxControlCF() : null;
        }

        public DatabaseViewerTests()
        {
            Directory.CreateDirectory(rootDirectory);
            ServiceContainerCF.Instance.Clear();
            // The project's Globals, whose storage settings the viewer's logic reads (made first: it starts a tool manager of its own).
            Start.SetGlobals(new Peldevio.ApplicationFramework.Generated.Globals());
            storageCache = Start.SQLiteStorageCache(rootDirectory);
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new PlatformFactory());
            ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
        }

        public void Dispose()
        {
            storageCache.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        [Fact]
        public void ASelectQueryWithATextLiteralShowsItsRow()
        {
            IStorage storage = ((IStorageCacheService)storageCache).GetStorage("RuntimeData");
            var pump = new Equipment { Id = 1, Name = "Pump" };
            storage.Scheme.EnsureTable(pump);
            storage.Query.Insert(pump, new Equipment { Id = 2, Name = "Valve" });

            using (var viewer = new DatabaseViewerCF())
            {
                // The query was lowercased before it was run, so 'Pump' matched no row.
                viewer.SendSelectQuery("SELECT Name FROM Equipment WHERE Name='Pump'", "RuntimeData.db");

                var rows = (DataTable)viewer.Controls.OfType<DataGrid>().Single().DataSource;
                Assert.Equal(new object[] { "Pump" }, rows.Rows.Cast<DataRow>().Select(row => row[0]).ToArray());
            }
        }
    }
}
