using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Core.Api.Application;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Service.Setup;
using Core.Api.Tools;
using Core.Engine.Application;
using Core.Engine.Utilities;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Providers.SQLiteDatabase;
using Peldevio.ApplicationFramework.Storage.Settings;
using Peldevio.ApplicationFramework.Threading;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.Extensions;
using Xunit;

// The runtime keeps process-wide state (services, tag proxies, the application's thread helper): test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.CoreParts
{
    /// <summary>
    /// Tests that use the process-wide service container run one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public sealed class ServiceContainerCollection
    {
        public const string Name = "ServiceContainerCF";
    }

    /// <summary>
    /// The host's part of the start: the application the engine is created for.
    /// </summary>
    internal sealed class TestApplication : ICoreApplication
    {
        public string BrandName => null;

        public string StartupPath => Path.GetDirectoryName(typeof(TestApplication).Assembly.Location);

        public string HostingApplication => Path.GetFileName(typeof(TestApplication).Assembly.Location);

        public bool IsInSimulationMode => true;
    }

    /// <summary>
    /// The application of a runtime (Runtime.exe, not a simulation) started from the folder set as its StartupPath.
    /// </summary>
    internal sealed class RuntimeHost : ICoreApplication
    {
        public string BrandName => null;

        public string StartupPath { get; set; }

        public string HostingApplication => "Runtime.exe";

        public bool IsInSimulationMode => false;
    }

    internal static class Start
    {
        /// <summary>
        /// Empties the shared container and writes a tool list with the given tools, as
        /// &lt;Tools&gt;&lt;Tool&gt;&lt;FileName/&gt;&lt;ObjectTypeName/&gt;&lt;/Tool&gt;...&lt;/Tools&gt;.
        /// </summary>
        public static string WriteToolList(params Tuple<string, string>[] tools)
        {
            ServiceContainerCF.Instance.Clear();
            ((IServiceContainerSetup)ServiceContainerCF.Instance).AllowResolvingLazyRegisteredServices = false;

            var path = Path.Combine(Path.GetTempPath(), "Modules." + Guid.NewGuid().ToString("N") + ".cfgtool");
            var root = new XElement("Tools");
            foreach (var tool in tools)
            {
                root.Add(new XElement("Tool", new XElement("FileName", tool.Item1), new XElement("ObjectTypeName", tool.Item2)));
            }
            new XDocument(root).Save(path);
            return path;
        }

        public static Tuple<string, string> RuntimeTool(Type type) => Tuple.Create(type.Assembly.Location, type.FullName);

        public static Tuple<string, string> TestTool(Type type) => Tuple.Create(type.Assembly.Location, type.FullName);

        public static IToolManager CreateToolManager(string toolList)
        {
            return new ApplicationEngineCe().CreateToolManager(true, new TestApplication(), toolList);
        }

        /// <summary>
        /// Makes the given globals the project's (GlobalsBase.Instance, whose setter is private).
        /// </summary>
        public static void SetGlobals(GlobalsBase globals)
        {
            typeof(GlobalsBase).GetProperty("Instance").GetSetMethod(true).Invoke(null, new object[] { globals });
        }

        /// <summary>
        /// Registers the runtime's storage for SQLite databases in the given folder (the storage service with the SQLite
        /// provider, a storage client double, and what the scope tool registers on a single core: the storage's write
        /// thread asks for it) and returns a storage cache on the folder's settings, not registered.
        /// </summary>
        public static StorageCacheService SQLiteStorageCache(string rootDirectory)
        {
            IStorageService storageService = new StorageServiceCF();
            storageService.RegisterStorageProvider(new SQLiteDatabaseProvider());
            ServiceContainerCF.Instance.AddService(typeof(IStorageService), storageService);
            ServiceContainerCF.Instance.AddService(typeof(IStorageClientService), new ServiceDouble<IStorageClientService>().Service);
            ServiceContainerCF.Instance.AddService(typeof(IScopeService), new ScopeServiceCF());
            var settings = storageService.CreateProviderSettings("SQLite Database", TargetPlatform.Windows, TargetPlatformVersion.NotApplicable);
            ((ILocallyHostedStorageProviderSettings)settings).RootDirectory = rootDirectory;
            return new StorageCacheService(settings);
        }

        private static readonly List<OpcClientToolCF> OpcClientTools = new List<OpcClientToolCF>();

        /// <summary>
        /// Keeps a run's controller client tool: its comm error status polls on a timer of its own until the process
        /// ends, and once the run's device has gone it shows comm errors on a later start's notifier (which, shown and
        /// hidden nested on that start's thread, hangs Mono's Windows Forms).
        /// </summary>
        public static IToolManager KeepOpcClientTool(IToolManager toolManager)
        {
            toolManager.ToolInitialized += (tool, e) =>
            {
                lock (OpcClientTools)
                {
                    if (tool is OpcClientToolCF opcClientTool)
                    {
                        OpcClientTools.Add(opcClientTool);
                    }
                }
            };
            return toolManager;
        }

        /// <summary>
        /// Clears the controllers that the comm error status of each kept run watches.
        /// </summary>
        public static void StopCommErrorStatus()
        {
            lock (OpcClientTools)
            {
                foreach (var tool in OpcClientTools)
                {
                    object statusService = typeof(OpcClientToolCF).GetField("_opcClientStatusService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool);
                    var controllers = (System.Collections.IDictionary)typeof(OPCClientStatusService).GetField("_commErrorInfoLogicMap", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(statusService);
                    lock (controllers)
                    {
                        controllers.Clear();
                    }
                }

                OpcClientTools.Clear();
            }
        }
    }

    /// <summary>
    /// A tool that writes down what the tool manager does with it.
    /// </summary>
    public class RecordingTool : Tool
    {
        public static readonly List<string> Calls = new List<string>();

        protected override void RegisterServices()
        {
            Calls.Add(GetType().Name + ".RegisterServices");
        }

        protected override void Init()
        {
            Calls.Add(GetType().Name + ".Init");
        }

        protected override void Run()
        {
            Calls.Add(GetType().Name + ".Run");
        }

        protected override void Stop()
        {
            Calls.Add(GetType().Name + ".Stop");
        }
    }

    public sealed class PlatformRecordingTool : RecordingTool, IPlatformFactoryTool
    {
    }
}
