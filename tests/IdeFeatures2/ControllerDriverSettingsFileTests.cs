using System;
using System.IO;
using System.Linq;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Tools;
using Tests.CoreParts;
using Tests.Tags;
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
            var controller = ModbusTagTests.StartRuntime(out toolManager).OfType<ProjectController>().Single();
            string settingsFile = Path.Combine(folder, "Modbus_TCP.settings");
            File.WriteAllText(settingsFile, "Host=localhost\n");

            ((IAdditionalStorage)controller).Delete(folder, "Modbus_TCP.cs");

            Assert.False(File.Exists(settingsFile));
        }
    }
}
