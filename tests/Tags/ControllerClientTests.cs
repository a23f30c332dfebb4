using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcClient.Utilities;
using Peldevio.ApplicationFramework.Tools.StructuredType.Model;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tags
{
    /// <summary>
    /// The controller client between the tags and the driver: batches on a controller, the map of
    /// the driver's cookies to the tags, and what the user is told when a driver or server is not there.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ControllerClientTests : IDisposable
    {
        private readonly List<string> shown = new List<string>();

        public ControllerClientTests()
        {
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IMessageBoxServiceCF), new ServiceDouble<IMessageBoxServiceCF>()
                .On("Show", args => { shown.Add((string)args[0]); return PeldevioDialogResult.No; }).Service);
        }

        public void Dispose()
        {
            PeldevioDesignerProperties.IsInDesignMode = false;
            ServiceContainerCF.Instance.Clear();
        }

        private static IDataSourceContainer Controller(Func<object[], object> batchStart = null, Func<object[], object> batchCommit = null)
        {
            IDataSourceContainer controller = null;
            controller = new ServiceDouble<IDataSourceContainer>()
                .On("get_Name", args => "PLC1")
                .On("get_IsActive", args => true)
                .On("BatchStart", batchStart ?? (args => null))
                .On("BatchCommit", batchCommit ?? (args => null))
                .On("GetHashCode", args => 1)
                .On("Equals", args => ReferenceEquals(args[0], controller))
                .Service;
            return controller;
        }

        [Fact]
        public void BatchesOfSeveralThreadsOnTheSameControllerRunOneAtATime()
        {
            int inBatch = 0, overlaps = 0;
            var controller = Controller(
                args => { if (Interlocked.Increment(ref inBatch) > 1) Interlocked.Increment(ref overlaps); return null; },
                args => { Interlocked.Decrement(ref inBatch); return null; });
            IBatchService batches = new BatchService();
            batches.RegisterController(controller);

            var writers = Enumerable.Range(0, 4).Select(i => new Thread(() =>
            {
                for (var batch = 0; batch < 500; batch++)
                {
                    batches.BatchStart(controller);
                    batches.BatchCommit(controller);
                }
            }) { IsBackground = true }).ToList();
            writers.ForEach(thread => thread.Start());

            Assert.True(writers.All(thread => thread.Join(20000)));
            Assert.Equal(0, overlaps);
        }

        private sealed class Source : DataSourceOpcBase
        {
            public readonly List<int> Updated = new List<int>();

            public void SetAllQualities(DataQuality quality) => UpdateDataItems(quality, 0);

            protected override void UpdateValues(object[] values, int[] cookies, short[] qualities) => Updated.AddRange(cookies);

            protected override BEACTIVETYPE GetActive(int cookie) => BEACTIVETYPE.BEACTIVETYPE_ACTIVE;

            protected override object GetValue(int cookie) => null;

            protected override short GetQuality(int cookie) => 0xC0;

            protected override BEDATATYPE GetDataType(int cookie) => default(BEDATATYPE);

            protected override bool Read(int cookie, bool shouldWaitForPendingWrite) => true;
        }

        [Fact]
        public void AQualityUpdateTakesTheTagsMappedWhenItStartsWhileAnotherThreadMapsMore()
        {
            IDataSourceOpc source = new Source();
            var tag = new ServiceDouble<IDataItem>()
                .On("set_Quality", args =>
                {
                    // Another thread maps the driver's next tags, as a start of more tags does.
                    var mapping = new Thread(() => { for (var cookie = 10; cookie < 20; cookie++) source.AddDataItem(cookie, new ServiceDouble<IDataItem>().Service); });
                    mapping.Start();
                    mapping.Join(1000);
                    return null;
                }).Service;
            source.AddDataItem(1, tag);

            ((Source)source).SetAllQualities(DataQuality.Bad);

            Assert.Equal(new[] { 1 }, ((Source)source).Updated);
        }

        [Fact]
        public void ADriverWhoseInitializationFileIsMissingIsNotLoadedAndTheUserIsTold()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Driver.gde");
            var controller = Controller();
            ServiceContainerCF.Instance.AddService(typeof(IControllerManagerServiceCF), new ServiceDouble<IControllerManagerServiceCF>()
                .On("GetControllersProtocol", args => new ServiceDouble<IControllerProtocol>().Service).Service);
            PeldevioDesignerProperties.IsInDesignMode = true;

            IControllerDriver driver = new ControllerDriver("Modbus.Driver", missing, controller, new BEDataSourceClass());

            Assert.False(driver.IsDriverLoaded);
            Assert.Contains("Driver file Modbus.Driver cannot be found.", Assert.Single(shown));

            PeldevioDesignerProperties.IsInDesignMode = false;
            Assert.Throws<FileNotFoundException>(() => new ControllerDriver("Modbus.Driver", missing, controller, new BEDataSourceClass()));
        }

        private sealed class RemoteServer : DataSourceOpcClassicBase
        {
            public RemoteServer(IDataSourceContainer controller)
                : base(controller, null)
            {
            }

            public void Create(string node, string server, BEDataSource source)
            {
                Node = node;
                ControllerSource = source;
                Servername = server;
            }
        }

        [Fact]
        public void AServerThatCannotBeCreatedOnItsNodeOffersToCreateItLocally()
        {
            var server = new RemoteServer(Controller());
            PeldevioDesignerProperties.IsInDesignMode = true;
            var failing = new ServiceDouble<BEDataSource>()
                .On("SetServerNameAndServerNode", args => throw new COMException("The node does not answer.")).Service;

            server.Create("Node7", "Vendor.Server.1", failing);

            var text = Assert.Single(shown);
            Assert.StartsWith("Failed to create OPC server on node ", text);
            Assert.EndsWith(". Error: " + Environment.NewLine + "Do you want to try create server locally?", text);
        }

        [Fact]
        public void ASetpointOfADataItemConnectedAfterTheTagIsListenedToReachesTheTag()
        {
            var tag = new GlobalDataItem("Level", BEDATATYPE.DT_REAL4, 1, 0, 1, 0, false, "", AccessRights.ReadWrite,
                "", false, false, BEDATATYPE.DT_REAL4, "", 0, "", "");
            tag.GlobalDataSubItems.Add(new GlobalDataSubItem(null, 0, new[] { "PLC1" }, new[] { "DataItem1" }, true));
            tag.AccessRights.Add("PLC1", AccessRights.ReadWrite);
            var setpoints = new List<object>();
            ((IBasicTag)tag).SetpointValueChange += (sender, args) => setpoints.Add(args.Value);

            var controller = new DataSourceContainer { Name = "PLC1" };
            var dataItem = new DataItem("DataItem1", "40001", BEDATATYPE.DT_REAL4, 1, 0, 1);
            ((IControllerBase)controller).AddDataItem(dataItem);
            ((IConnectableTag)tag).ConnectToDataItems(new Dictionary<string, IDictionary<string, IDataItem>>
            {
                ["PLC1"] = new Dictionary<string, IDataItem> { ["DataItem1"] = dataItem },
            }, null);
            ((IDataItem)dataItem).SetValueSilent(1.0, DataQuality.Good);
            ((IDataItem)dataItem).SetSetpointValue(new VariantValue(42.0));

            Assert.Single(setpoints);
        }

        [Fact]
        public void TheDataSourceTypeChosenForAControllerIsKeptWhenItsSettingsAreSavedAndLoadedAgain()
        {
            ServiceContainerCF.Instance.AddService(typeof(IRootComponentService), new ServiceDouble<IRootComponentService>().Service);
            IOpcClientServiceCF service = new OpcClientServiceCF();
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                service.SaveControllerRunTimeSettings(new SortedList<string, ControllerRunTimeSetting>
                {
                    ["PLC1"] = new ControllerRunTimeSetting { IsActive = true, Node = "", ServerName = "", Driver = "Modbus.Driver", DataSourceType = DataSourceType.OpcUaClient },
                }, folder);

                Assert.Equal(DataSourceType.OpcUaClient, service.LoadControllerRunTimeSettings(folder)["PLC1"].DataSourceType);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RemovingPollGroupsKeepsTheRemainingGroupsIntervalChecked()
        {
            ServiceContainerCF.Instance.AddService(typeof(IFastLoggingFeatureLogicService), new ServiceDouble<IFastLoggingFeatureLogicService>()
                .On("GetPollGroupMinInterval", args => PollGroup.NormalMinInterval).Service);
            var groups = new PollGroups(null);
            PollGroup first = new PollGroup(), kept = new PollGroup(), last = new PollGroup();
            groups.Add(first);
            groups.Add(kept);
            groups.Add(last);
            var asked = new List<IPollGroup>();
            groups.PollGroupIntervalChanging += (sender, args) => asked.Add(args.PollGroup);

            groups.Remove(first);
            groups.Remove(last);
            kept.Interval = 500;

            Assert.Same(kept, Assert.Single(asked));
        }

        [Fact]
        public void TheMembersOfANestedStructuredTagHaveTheirPathsThroughTheNestedStructureOnly()
        {
            var valve = new StructuredTypeRootComponent { Name = "Valve" };
            valve.Members.Add(new GlobalDataItem { Name = "Open" });
            var pump = new StructuredTypeRootComponent { Name = "Pump" };
            pump.Members.Add(new GlobalDataItem { Name = "Speed" });
            pump.Members.Add(valve);

            var paths = new RuntimeTagTraverser().GetAllPaths(new ITag[] { pump }).ToList();

            Assert.Contains("Pump.Speed", paths);
            Assert.Contains("Pump.Valve.Open", paths);
            Assert.DoesNotContain("Pump.Open", paths);
        }
    }
}
