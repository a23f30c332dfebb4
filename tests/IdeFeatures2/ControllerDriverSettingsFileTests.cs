using System;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Datalogger.Features;
using Peldevio.ApplicationFramework.Tools.DriverProperties;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;
using ProjectController = Peldevio.ApplicationFramework.Generated.Modbus_TCP;

namespace Tests.IdeFeatures2
{
    /// <summary>
    /// A controller's driver settings file (&lt;controller&gt;.settings, the name the runtime reads) in the
    /// project folder: when the IDE deletes or renames the controller, its designer item hands the old
    /// name to the controller's storage Delete, which removes the file.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ControllerDriverSettingsFileTests : IDisposable
    {
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            private static readonly string assembly = typeof(ProjectController).Assembly.Location;

            public string StartupPath => Path.GetDirectoryName(assembly);

            public string HostingApplication => Path.GetFileName(assembly);

            public bool IsInSimulationMode => false;
        }

        private readonly string folder = Path.Combine(Path.GetTempPath(), "ControllerDriverSettingsFileTests" + Guid.NewGuid().ToString("N"));
        private IToolManager toolManager;

        public void Dispose()
        {
            toolManager?.Stop();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DeletingTheControllerRemovesItsDriverSettingsFile()
        {
            Directory.CreateDirectory(folder);
            toolManager = new ApplicationEngineCe().CreateToolManager(true, new ProjectApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(FastLoggingFeatureLogicToolCF)),
                Start.RuntimeTool(typeof(DriverPropertiesToolCF)),
                Start.RuntimeTool(typeof(OpcClientToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            ServiceContainerCF.Instance.AddService(typeof(IBrandService),
                new ServiceDouble<IBrandService>().On("get_CompanyName", a => "Test").On("get_ProductFamilyName", a => "Tags").Service);
            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            var controller = setup.LoadConfig("Peldevio.ApplicationFramework.Generated", new[] { "Modbus_TCP", "Tags" }).OfType<ProjectController>().Single();
            setup.Start();
            string settingsFile = Path.Combine(folder, "Modbus_TCP.settings");
            File.WriteAllText(settingsFile, "Host=localhost\n");

            ((IAdditionalStorage)controller).Delete(folder, "Modbus_TCP.cs");

            Assert.False(File.Exists(settingsFile));
        }
    }
}
