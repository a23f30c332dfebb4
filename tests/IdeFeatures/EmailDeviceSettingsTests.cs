using System;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using Peldevio.ApplicationFramework.Tools.Email;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The e-mail device the IDE's device manager saves (Email.Config.xml) is the one the runtime's
    /// device manager loads from its application data folder, with the settings made in the IDE.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class EmailDeviceSettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "EmailDeviceSettingsTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RuntimeLoadsTheEmailDeviceTheIdeSaved()
        {
            Directory.CreateDirectory(folder);
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new RuntimeHost { StartupPath = folder });
            var designed = new EmailDevice { SMTPServer = "localhost", Port = 2525, FromEmailAddress = "panel@localhost", FromName = "Line 4" };

            OutputDeviceSerializerHelper.Save(Path.Combine(folder, "Email.Config.xml"), designed.GetType(), designed);
            File.WriteAllText(Path.Combine(folder, "OutputDevices.xml"),
                "<OutputDevice><Devices><string>Email.Config.xml</string></Devices></OutputDevice>");
            var runtime = new DeviceManagerServiceCF(false);

            var loaded = Assert.IsType<EmailDevice>(runtime.OutputDevices.Single());
            Assert.Equal("localhost", loaded.SMTPServer);
            Assert.Equal(2525, loaded.Port);
            Assert.Equal("panel@localhost", loaded.FromEmailAddress);
            Assert.Equal("Line 4", loaded.FromName);
        }
    }
}
