using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Transfer.Transfer;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class TransferClientViewTests
    {
        /// <summary>
        /// The IDE's tools list loads the transfer client tool; its view service starts the transfer
        /// client of the application's transfer client folder with the open project's file as its
        /// command line (what the client's App takes as its arguments). Mono aborts on any call
        /// through IProjectManager (FrameworkElement in its signatures), so the service's start
        /// step is given the project file the project manager hands it.
        /// </summary>
        [Fact]
        public void TheTransferClientIsStartedWithTheOpenProjectsFile()
        {
            Start.CreateToolManager(Start.WriteToolList(Start.TestTool(typeof(TransferClientTool)))).LoadTools();
            var service = ServiceContainerCF.GetService<ITransferClientViewService>();
            string clientFolder = Path.Combine(PeldevioApplication.StartupPath, ApplicationPathConstants.TransferClientDirectoryName);
            string client = Path.Combine(clientFolder, ApplicationPathConstants.TransferClientExecutableFileName);
            string arguments = Path.Combine(clientFolder, "arguments.txt");
            Directory.CreateDirectory(clientFolder);
            File.WriteAllText(client, "#!/bin/sh\nprintf '%s\\n' \"$@\" > arguments.tmp && mv arguments.tmp arguments.txt\n");
            Process.Start("chmod", "+x \"" + client + "\"").WaitForExit();
            try
            {
                var started = service.GetType().GetMethod("StartTransferClient", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { "/projects/Plant 2/Plant.peldevio" });

                for (int i = 0; i < 100 && !File.Exists(arguments); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(true, started);
                Assert.Equal(new[] { "/projects/Plant 2/Plant.peldevio" }, File.ReadAllLines(arguments));
            }
            finally
            {
                Directory.Delete(clientFolder, true);
            }
        }
    }
}
