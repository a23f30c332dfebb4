using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Application;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.Utilities;
using Core.Component.Engine.Instantiation;
using Core.Engine.Application;
using Core.Engine.DI.PlatformFactory;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.AuditTrail;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Peldevio.ApplicationFramework.Tools.Security;
using Peldevio.ApplicationFramework.Tools.Storage;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    /// <summary>
    /// A panel, not a simulation: the storage device detection listens there only.
    /// </summary>
    internal sealed class PanelApplication : ICoreApplication
    {
        public string BrandName => null;

        public string StartupPath => Path.GetDirectoryName(typeof(PanelApplication).Assembly.Location);

        public string HostingApplication => Path.GetFileName(typeof(PanelApplication).Assembly.Location);

        public bool IsInSimulationMode => false;
    }

    /// <summary>
    /// The panel's device driver, which writes each storage device change to the BEDeviceDetectMsg queue.
    /// </summary>
    public sealed class PanelDoubleTool : ServiceDoubleTool
    {
        public static readonly Queue<string> DeviceMessages = new Queue<string>();
        public static string OpenedQueue;

        protected override void RegisterServices()
        {
            RegisterService<INativeAPI>(new ServiceDouble<INativeAPI>()
                .On("CreateMsgQueue", args => { OpenedQueue = (string)args[0]; return new IntPtr(1); })
                .On("ReadMsgQueue", args =>
                {
                    lock (DeviceMessages)
                    {
                        if (DeviceMessages.Count == 0)
                        {
                            return false;
                        }

                        args[1] = DeviceMessages.Dequeue();
                        return true;
                    }
                })
                .Service);
        }
    }

    [Collection(ServiceContainerCollection.Name)]
    public class StorageDeviceDetectionTests
    {
        [Fact]
        public void InsertedAndRemovedStorageDevicesOfThePanelAreWrittenToTheAuditTrailOnceTheProjectIsLoaded()
        {
            PanelDoubleTool.OpenedQueue = null;
            foreach (var message in new[] { "Insert&USB Hard Disk&D:\\", "Insert&USB Device&E:\\", "Attach&Storage Card&F:\\", "Remove&USB Hard Disk&D:\\" })
            {
                PanelDoubleTool.DeviceMessages.Enqueue(message);
            }

            string rootDirectory = Path.Combine(Path.GetTempPath(), "Storage devices " + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(rootDirectory);
            var toolManager = new ApplicationEngineCe().CreateToolManager(true, new PanelApplication(), Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.TestTool(typeof(PanelDoubleTool)),
                Start.RuntimeTool(typeof(MessageBoxToolCF)),
                Start.RuntimeTool(typeof(SecurityManagerToolCF)),
                Start.RuntimeTool(typeof(AuditTrailToolCF)),
                Start.RuntimeTool(typeof(StorageDeviceDetectionToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            Assert.Null(PanelDoubleTool.OpenedQueue);
            // The audit trail's storage as the runtime's storage cache makes it, and the project's AuditTrail component.
            var storageCache = Start.SQLiteStorageCache(rootDirectory);
            ServiceContainerCF.Instance.AddService(typeof(IStorageCacheService), storageCache);
            ServiceContainerCF.Instance.AddService(typeof(IDateTimeEditService), new DateTimeServiceCF());
            new Peldevio.ApplicationFramework.Tools.AuditTrail.AuditTrail();
            try
            {
                var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
                setup.LoadConfig("Tests.Extensions.Generated", new string[0]);
                setup.Start();

                Assert.Equal("BEDeviceDetectMsg", PanelDoubleTool.OpenedQueue);
                IList<IAuditStorableItem> items = null;
                for (int i = 0; i < 100 && (items = ServiceContainerCF.GetService<IAuditTrailService>().GetLogItems())?.Count != 2; i++)
                {
                    Thread.Sleep(100);
                }

                // The unknown flag and the device that is no storage device are not written.
                Assert.Equal(
                    new[] { "Storage device is inserted | USB Hard Disk (D:\\)", "Storage device is removed | USB Hard Disk (D:\\)" },
                    items.Select(item => item.Message + " | " + item.Description));
            }
            finally
            {
                toolManager.Stop();
                storageCache.Dispose();
                Directory.Delete(rootDirectory, true);
            }
        }
    }
}
