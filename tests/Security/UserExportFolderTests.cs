using System;
using System.IO;
using System.Reflection;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Security
{
    /// <summary>
    /// The user accounts' export and import go through an Exports folder under the storage device's path; on the
    /// device, the import takes the file from its hard disk.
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

        [Fact]
        public void OnTheDeviceTheImportLoadsTheFileCopiedFromItsHardDisk()
        {
            var controllerType = typeof(IReportExporter).Assembly.GetType("UserImportController", true);
            var hardDisk = (string)controllerType.BaseType.GetField("HardDiskPath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var fileName = TextsCF.Table + "_" + TextsCF.Security + ".xml";
            var imported = Path.Combine(PeldevioApplication.ProjectLocalAppDataFolder, fileName);
            bool madeHardDisk = !Directory.Exists(hardDisk);
            Directory.CreateDirectory(hardDisk);
            Directory.CreateDirectory(PeldevioApplication.ProjectLocalAppDataFolder);
            File.WriteAllText(Path.Combine(hardDisk, fileName), "exported users");
            File.Delete(imported);
            string loaded = null;
            var security = new ServiceDouble<ISecurityServiceCF>().On("Load", args => { loaded = File.ReadAllText((string)args[0]); return true; });
            var messageBox = new ServiceDouble<IMessageBoxServiceCF>().On("Show", args => PeldevioDialogResult.Yes);
            var previous = ServiceContainerCF.Instance.GetService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new ServiceDouble<IPlatformFactoryService>().Service);
            // not a simulation of the device on this platform (which imports nothing)
            bool compiledForCE = GlobalsBase.IsCompiledForCE;
            GlobalsBase.IsCompiledForCE = false;
            try
            {
                var controller = Activator.CreateInstance(controllerType, security.Service, messageBox.Service);

                controllerType.GetMethod("ExecuteWhenRunningInCE", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controller, null);

                Assert.Equal("exported users", loaded);
            }
            finally
            {
                GlobalsBase.IsCompiledForCE = compiledForCE;
                ServiceContainerCF.Instance.RemoveService(typeof(IPlatformFactoryService));
                if (previous != null)
                {
                    ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), previous);
                }

                File.Delete(imported);
                File.Delete(Path.Combine(hardDisk, fileName));
                if (madeHardDisk)
                {
                    Directory.Delete(hardDisk);
                }
            }
        }
    }
}
