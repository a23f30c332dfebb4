using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Application;
using Core.Api.Event;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Threading;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;
using ProjectAlarmServer = Peldevio.ApplicationFramework.Generated.AlarmServer;

namespace Tests.Alarm
{
    /// <summary>
    /// The project's alarm server, created by the root component service as at start (the licence check
    /// stands before this point and is not passed here), with an alarm group and item as a project with alarms
    /// holds them: a value over the trigger raises an alarm event in the server, acknowledging acknowledges it.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AlarmServerTests : IDisposable
    {
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(ProjectAlarmServer).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => false;
        }

        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Alarms " + Guid.NewGuid().ToString("N"));
        private StorageCacheService storageCache;
        private IToolManager toolManager;

        public void Dispose()
        {
            toolManager?.Stop();
            storageCache?.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        private ProjectAlarmServer StartAlarmServer()
        {
            Directory.CreateDirectory(rootDirectory);
            toolManager = new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(AlarmTool))));
            toolManager.LoadTools();
            toolManager.Start();

            IStorageService storageService = new StorageServiceCF();
            storageService.RegisterStorageProvider(new SQLiteDatabaseProvider());
            ServiceContainerCF.Instance.AddService(typeof(IStorageService), storageService);
            ServiceContainerCF.Instance.AddService(typeof(IStorageClientService), new ServiceDouble<IStorageClientService>().Service);
            // What the scope tool registers on a single core (the storage's and the alarm server's worker threads ask for it).
            ServiceContainerCF.Instance.AddService(typeof(IScopeService), new ScopeServiceCF());
            ServiceContainerCF.Instance.AddService(typeof(global::Storage.Threading.IScopeService),
                new Peldevio.ApplicationFramework.Common.Utilities.Threading.ScopeServiceCF());
            var settings = storageService.CreateProviderSettings("SQLite Database", TargetPlatform.Windows, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = rootDirectory;
            storageCache = new StorageCacheService(settings);
            ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
            ServiceContainerCF.Instance.AddService(typeof(IDateTimeEditService),
                new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", a => DateTime.Now).Service);
            ServiceContainerCF.Instance.AddService(typeof(ISystemInformationService), new ServiceDouble<ISystemInformationService>().Service);

            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            var server = setup.LoadConfig("Peldevio.ApplicationFramework.Generated", new[] { "AlarmServer" }).OfType<ProjectAlarmServer>().Single();
            setup.Start();
            return server;
        }

        private sealed class StoredAlarmEvent : AlarmEventBase
        {
        }

        private static bool Within(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }

            return condition();
        }

        [Fact]
        public void AValueOverTheTriggerRaisesAnAlarmEventAndAcknowledgingAcknowledgesIt()
        {
            ProjectAlarmServer server = StartAlarmServer();
            var group = new AlarmGroup { Name = "Pumps" };
            server.AlarmGroups.Add(group);
            var item = new AlarmItem { Name = "Overpressure", TriggerValue = 90 };
            group.AlarmItems.Add(item);
            ((IAlarmItem)item).EnableValueInput = true;
            int raised = 0;
            server.AlarmActive += (sender, e) => raised++;

            item.Value = 10;
            item.Value = 95;

            Assert.True(Within(() => server.NumberOfAlarms == 1 && raised == 1));
            Assert.Equal(1, raised);
            Assert.True(server.IsAnyActive);
            Assert.False(server.IsAcknowledged);

            server.Acknowledge("operator1");

            Assert.True(Within(() => server.IsAcknowledged));
            Assert.Equal(1, server.NumberOfAcknowledgedAlarms);
        }

        [Fact]
        public void TheEventListFollowsAlarmsRaisedAndDeletedAfterItWasRead()
        {
            ProjectAlarmServer server = StartAlarmServer();
            // Room for both alarms (both start at 0 in this build, and then each new alarm replaces the last one).
            server.MaxNumberOfAlarms = 1000;
            server.MinimumItemsMultiplier = 1.1;
            var group = new AlarmGroup { Name = "Pumps" };
            server.AlarmGroups.Add(group);
            var first = new AlarmItem { DisplayName = "Overpressure", TriggerValue = 90 };
            var second = new AlarmItem { DisplayName = "Overheat", TriggerValue = 90 };
            group.AlarmItems.Add(first);
            group.AlarmItems.Add(second);
            ((IAlarmItem)first).EnableValueInput = true;
            ((IAlarmItem)second).EnableValueInput = true;
            IAlarmServer alarms = server;
            Func<IAlarmItem[]> eventList = () => alarms.EventList.Cast<IAlarmEvent>().Select(e => e.AlarmItem).ToArray();

            first.Value = 10;
            second.Value = 10;
            first.Value = 95;
            Assert.True(Within(() => server.NumberOfAlarms == 1));
            Assert.Equal(new IAlarmItem[] { first }, eventList());

            // The list's sorted view read above must be dropped on a change (AlarmEventList kept it: B missing, A kept after its delete).
            Thread.Sleep(20);
            second.Value = 95;
            Assert.True(Within(() => server.NumberOfAlarms == 2));
            Assert.Equal(new IAlarmItem[] { second, first }, eventList());

            alarms.DeleteAlarms(new[] { alarms.EventList.Cast<IAlarmEventLight>().Last().Id });
            Assert.True(Within(() => server.NumberOfAlarms == 1));
            Assert.Equal(new IAlarmItem[] { second }, eventList());
        }

        [Fact]
        public void TwoRemoteAlarmClientsOnOneAddressKeepTheLargerConfiguredMaximum()
        {
            Directory.CreateDirectory(rootDirectory);
            File.WriteAllText(Path.Combine(rootDirectory, "Service.config"), "<Service>" +
                "<Client ComponentId=\"Viewer1\" IPAddress=\"127.0.0.2\" ClientPort=\"9000\" MaximumAlarmEvents=\"100\" />" +
                "<Client ComponentId=\"Viewer2\" IPAddress=\"127.0.0.2\" ClientPort=\"9000\" MaximumAlarmEvents=\"500\" /></Service>");
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new RuntimeHost { StartupPath = rootDirectory });
            ServiceContainerCF.Instance.AddService(typeof(IRemoteAlarmServerStateService), new ServiceDouble<IRemoteAlarmServerStateService>().Service);
            EventHandler<EventArgs<ConfigurationLoadingState>> loading = null;
            IRootComponentService root = new ServiceDouble<IRootComponentService>()
                .On("add_ConfigurationLoading", a => { loading = (EventHandler<EventArgs<ConfigurationLoadingState>>)a[0]; return null; }).Service;

            using (IAlarmClientService clients = new AlarmClientService(new LazyWrapper<IRootComponentService>(() => root)))
            {
                loading(root, new EventArgs<ConfigurationLoadingState>(ConfigurationLoadingState.InstantiationFinished));

                Assert.Same(clients.GetClient("Viewer1"), clients.GetClient("Viewer2"));
                Assert.Equal(500, ((IRemoteAlarmClient)clients.GetClient("Viewer2")).MaximumAlarmEvents);
            }
        }

        [Fact]
        public void AnAlarmEventSetUpFromAStoredEntryKeepsItsDynamicValues()
        {
            Directory.CreateDirectory(rootDirectory);
            IAlarmEventEntry entry = new AlarmEventEntry();
            entry.Id = Guid.NewGuid();
            entry.AlarmItemName = "Overpressure";
            entry.DynamicValues = "95|bar";
            var alarmEvent = new StoredAlarmEvent();

            ((IAlarmEvent)alarmEvent).SetupNewAlarmEvent(null, entry);

            Assert.Equal("95|bar", alarmEvent.DynamicValues);
        }

        [Fact]
        public void DisablingAnAlarmItemStoresItWhereTheServerReadsItsDisabledItemsAtStart()
        {
            ProjectAlarmServer server = StartAlarmServer();
            var group = new AlarmGroup { Name = "Pumps" };
            server.AlarmGroups.Add(group);
            var item = new AlarmItem { Name = "Overpressure", TriggerValue = 90 };
            group.AlarmItems.Add(item);

            ((IAlarmItem)item).IsEnabledItem = false;

            var storage = ((IStorageCacheService)storageCache).GetStorage("AlarmManagementAlarmItemStorage");
            Assert.True(storage.Scheme.TableExists("DisabledAlarmItemTable"));
            var stored = storage.Query.Select(reader =>
            {
                var rows = new List<string>();
                while (reader.Read())
                    rows.Add(reader["PrimaryKey"] + " " + reader["IsEnabled"]);
                return rows;
            }, "DisabledAlarmItemTable");
            Assert.Equal(new[] { item.Name + " False" }, stored);
        }

        [Fact]
        public void TheSharedAlarmItemSorterComparesAfterItsSortJobHasRun()
        {
            StartAlarmServer();
            var groups = new List<IAlarmGroup> { new AlarmGroup { Name = "Line10", Text = "Line 10" }, new AlarmGroup { Name = "Line2", Text = "Line 2" } };

            groups.Sort(AlarmItemSorter.Instance);

            Assert.Equal(new[] { "Line 2", "Line 10" }, groups.Select(g => g.Text));
        }
    }
}
