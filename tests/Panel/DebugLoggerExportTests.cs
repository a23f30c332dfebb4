using System;
using System.IO;
using System.Linq;
using Core.Api.Application;
using Core.Api.DI.PlatformFactory;
using Core.Api.Notification;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DebugLogger;
using Tests.Extensions;
using Xunit;

namespace Tests.Panel
{
    /// <summary>
    /// Exporting the debug log to the virtual file system moves the runtime's log files into a dated
    /// folder under Exports in the project's data folder.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class DebugLoggerExportTests
    {
        private sealed class Panel : ICoreApplication
        {
            public string BrandName => null;

            public Panel(string startupPath)
            {
                StartupPath = startupPath;
            }

            public string StartupPath { get; }

            public string HostingApplication => "Tests";

            public bool IsInSimulationMode => false;
        }

        [Fact]
        public void TheLogFilesAreMovedIntoADatedExportFolder()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "debuglog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            File.WriteAllText(Path.Combine(dataFolder, "runtime.log"), "started");
            File.WriteAllText(Path.Combine(dataFolder, "opc.opcserverlog"), "connected");
            File.WriteAllText(Path.Combine(dataFolder, "project.xml"), "<Project />");
            // The panel runs the project from the data folder, with no language or notification service of other tests.
            var replaced = new[] { typeof(ICoreApplication), typeof(IMultiLanguageServiceCF), typeof(INotifierService) };
            var previous = replaced.Select(type => ServiceContainerCF.Instance.GetService(type)).ToArray();
            Array.ForEach(replaced, type => ServiceContainerCF.Instance.RemoveService(type));
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new Panel(dataFolder));
            var now = new DateTime(2026, 3, 4, 5, 6, 7);
            try
            {
                IDebugLoggerService logger = new DebugLoggerServiceCF(
                    new LazyWrapper<IMessageBoxServiceCF>(() => null),
                    new LazyWrapper<IDateTimeEditService>(() => new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", args => now).Service),
                    new LazyWrapper<IPlatformFactoryService>(() => null));

                logger.CopyLogToUsbMemory(ExportLocation.VirtualFilesystem);

                var exported = Directory.GetDirectories(Path.Combine(dataFolder, "Exports"));
                Assert.Single(exported);
                Assert.EndsWith("04_03_2026__05_06_07", exported[0]);
                Assert.Equal("started", File.ReadAllText(Path.Combine(exported[0], "runtime.log")));
                Assert.True(File.Exists(Path.Combine(exported[0], "opc.opcserverlog")));
                Assert.False(File.Exists(Path.Combine(dataFolder, "runtime.log")));
                Assert.True(File.Exists(Path.Combine(dataFolder, "project.xml")));
            }
            finally
            {
                ServiceContainerCF.Instance.RemoveService(typeof(ICoreApplication));
                for (int i = 0; i < replaced.Length; i++)
                {
                    if (previous[i] != null)
                    {
                        ServiceContainerCF.Instance.AddService(replaced[i], previous[i]);
                    }
                }

                Directory.Delete(dataFolder, true);
            }
        }
    }
}
