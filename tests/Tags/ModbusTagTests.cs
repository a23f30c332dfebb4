using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Core.Api.Application;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Datalogger.Features;
using Peldevio.ApplicationFramework.Tools.DriverProperties;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;
using ProjectTags = Peldevio.ApplicationFramework.Generated.Tags;

namespace Tests.Tags
{
    /// <summary>
    /// The generated Tags and Modbus_TCP, created and joined by the runtime's root component and
    /// OPC client services, talking to the Modbus TCP device stand-in.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class ModbusTagTests
    {
        /// <summary>
        /// The project assembly is the hosting application the root components are created from.
        /// </summary>
        internal sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(ProjectTags).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => false;
        }

        internal sealed class Device : IDisposable
        {
            private readonly Process process;

            public Device(int port, params string[] registers)
            {
                string dir = Path.GetDirectoryName(typeof(ModbusTagTests).Assembly.Location);
                while (!File.Exists(Path.Combine(dir, "stubs", "ModbusDevice", "modbus_device.py")))
                {
                    dir = Path.GetDirectoryName(dir);
                }

                string arguments = Path.Combine(dir, "stubs", "ModbusDevice", "modbus_device.py") + " --port " + port + " --commands"
                    + string.Concat(registers.Select(register => " --set " + register));
                process = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                });
                Assert.Equal("ready", process.StandardOutput.ReadLine());
            }

            public int Get(int register)
            {
                process.StandardInput.WriteLine("get " + register);
                return int.Parse(process.StandardOutput.ReadLine());
            }

            public void Set(int register, int value)
            {
                process.StandardInput.WriteLine("set " + register + " " + value);
                Assert.Equal("ok", process.StandardOutput.ReadLine());
            }

            public void Dispose()
            {
                process.StandardInput.Close();
                if (!process.WaitForExit(5000))
                {
                    process.Kill();
                }
            }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Points the controller's driver settings at the port, then starts the runtime's tools and
        /// the project's Tags and Modbus_TCP.
        /// </summary>
        private static ProjectTags StartProject(int port, out IToolManager toolManager)
        {
            Directory.CreateDirectory(PeldevioApplication.DriverSettingsLocalAppDataFolder);
            File.WriteAllText(Path.Combine(PeldevioApplication.DriverSettingsLocalAppDataFolder, "Modbus_TCP.settings"),
                "Host=localhost\nPort=" + port + "\nStation=1\nTimeout=500\n");

            return StartRuntime(out toolManager).OfType<ProjectTags>().Single();
        }

        /// <summary>
        /// Starts the runtime's tools and the project's Tags and Modbus_TCP; hands back the created root components.
        /// </summary>
        internal static object[] StartRuntime(out IToolManager toolManager)
        {
            toolManager = Start.KeepOpcClientTool(new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(FastLoggingFeatureLogicToolCF)),
                Start.RuntimeTool(typeof(DriverPropertiesToolCF)),
                Start.RuntimeTool(typeof(OpcClientToolCF)))));
            toolManager.LoadTools();
            toolManager.Start();
            var brand = new ServiceDouble<IBrandService>().On("get_CompanyName", a => "Test").On("get_ProductFamilyName", a => "Tags");
            ServiceContainerCF.Instance.AddService(typeof(IBrandService), brand.Service);

            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            var created = setup.LoadConfig("Peldevio.ApplicationFramework.Generated", new[] { "Modbus_TCP", "Tags" }).ToArray();
            setup.Start();
            return created;
        }

        /// <summary>
        /// Listens to the tag as a screen that shows it does: a tag nobody listens to (and not
        /// always active) is made inactive when the tags start, and is not polled.
        /// </summary>
        private static void Show(GlobalDataItem tag)
        {
            tag.ValueChange += (sender, args) => { };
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
        public void DeviceValuesReachTheTagsAndTheTagsActionsReachTheDevice()
        {
            int port = FreePort();
            using (var device = new Device(port, "1=1234", "3=77"))
            {
                ProjectTags tags = StartProject(port, out IToolManager toolManager);
                try
                {
                    Show(tags.D1);
                    Show(tags.A0);
                    Assert.True(Within(() => tags.D1.Value.Int == 1234 && tags.A0.Value.Int == 77));
                    Assert.Equal(DataQuality.Good, tags.D1.Value.Quality);

                    tags.D0.SetAnalog(new VariantValue(200));
                    Assert.True(Within(() => device.Get(0) == 200));

                    tags.R0.ToggleTag();
                    Assert.True(Within(() => device.Get(2) == 1));
                }
                finally
                {
                    toolManager.Stop();
                }
            }
        }

        [Fact]
        public void ADeviceThatIsDownGivesBadQuality()
        {
            ProjectTags tags = StartProject(FreePort(), out IToolManager toolManager);
            try
            {
                Show(tags.D1);
                Assert.True(Within(() => tags.D1.Value.Quality == DataQuality.Bad));
            }
            finally
            {
                toolManager.Stop();
            }
        }
    }
}
