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
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection;
using Peldevio.ApplicationFramework.Interfaces;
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
    /// The panel's device driver, which writes each storage device change to the BEDeviceDetectMsg
    /// queue, and the audit trail (the runtime's own is not in the build yet), which writes down what
    /// it is given.
    /// </summary>
    public sealed class PanelDoubleTool : ServiceDoubleTool
    {
        public static readonly Queue<string> DeviceMessages = new Queue<string>();
        public static readonly List<string> AuditTrail = new List<string>();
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
            RegisterService<IAuditTrailService>(new ServiceDouble<IAuditTrailService>()
                .On("IsLogActionEnabled", args => true)
                .On("LogMessage", args => { lock (AuditTrail) { AuditTrail.Add(string.Join(" | ", args)); } return null; })
                .Service);
        }
    }

    [Collection(ServiceContainerCollection.Name)]
    public class StorageDeviceDetectionTests
    {
        [Fact]
        public void InsertedAndRemovedStorageDevicesOfThePanelAreWrittenToTheAuditTrailOnceTheProjectIsLoaded()
        {
            PanelDoubleTool.AuditTrail.Clear();
            PanelDoubleTool.OpenedQueue = null;
            foreach (var message in new[] { "Insert&USB Hard Disk&D:\\", "Insert&USB Device&E:\\", "Attach&Storage Card&F:\\", "Remove&USB Hard Disk&D:\\" })
            {
                PanelDoubleTool.DeviceMessages.Enqueue(message);
            }

            var toolList = Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool)),
                Start.TestTool(typeof(PanelDoubleTool)),
                Start.RuntimeTool(typeof(StorageDeviceDetectionToolCF)));
            var toolManager = new ApplicationEngineCe().CreateToolManager(true, new PanelApplication(), toolList);
            toolManager.LoadTools();
            toolManager.Start();
            Assert.Null(PanelDoubleTool.OpenedQueue);

            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            setup.LoadConfig("Tests.Extensions.Generated", new string[0]);
            setup.Start();

            Assert.Equal("BEDeviceDetectMsg", PanelDoubleTool.OpenedQueue);
            for (int i = 0; i < 100 && PanelDoubleTool.AuditTrail.Count < 2; i++)
            {
                Thread.Sleep(50);
            }

            // The unknown flag and the device that is no storage device are not written.
            Assert.Equal(
                new[] { "Storage device is inserted | USB Hard Disk (D:\\)", "Storage device is removed | USB Hard Disk (D:\\)" },
                PanelDoubleTool.AuditTrail.ToArray());
        }
    }
}
