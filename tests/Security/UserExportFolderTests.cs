using System;
using System.IO;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Security
{
    /// <summary>
    /// The user accounts' export and import go through an Exports folder under the storage device's path.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class UserExportFolderTests
    {
        [Fact]
        public void TheExportsFolderIsMadeUnderTheDevicesPath()
        {
            var device = Path.Combine(Path.GetTempPath(), "usb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(device);
            var previous = ServiceContainerCF.Instance.GetService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new ServiceDouble<IPlatformFactoryService>()
                .On("Create", args => new ServiceDouble<IFilePathLogic>().On("GetTargetPathForFile", a => device).Service).Service);
            try
            {
                var controller = Activator.CreateInstance(typeof(IReportExporter).Assembly.GetType("UserExportController", true), new object[] { null, null });

                var folder = (string)controller.GetType().GetMethod("ResolveExportFolder").Invoke(controller, new object[] { false });

                Assert.Equal(Path.Combine(device, "Exports"), folder);
                Assert.True(Directory.Exists(folder));
            }
            finally
            {
                ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
                if (previous != null)
                {
                    ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), previous);
                }

                Directory.Delete(device, true);
            }
        }
    }
}
