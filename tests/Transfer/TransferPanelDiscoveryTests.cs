using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Transfer;
using TransferPanel;
using Xunit;

namespace Tests.Transfer
{
    // The panel stand-in listens on the terminal port: its tests run one at a time.
    [Collection("TransferPanel")]
    public class TransferPanelDiscoveryTests
    {
        [Fact]
        public void DeviceServiceFindsThePanelOnThisMachine()
        {
            var settings = new Dictionary<string, string>
            {
                { "MAC", "00-11-22-33-44-55" }, { "DHCP", "No" }, { "IP_address", "127.0.0.1" },
                { "memfs", "2.15" }, { "Fw_Name", "Demo.exe" }, { "Konduktor_Version", "2.15" }
            };
            using (new PanelStandIn(IPAddress.Loopback, settings))
            {
                var progress = new Progress<TransferResult>();
                var terminals = new DeviceService(progress).RequestConnectedTerminalsAsync(1000, progress, CancellationToken.None).Result;

                var terminal = Assert.Single(terminals);
                Assert.Equal("127.0.0.1", terminal.IpAddress);
                Assert.Equal("00-11-22-33-44-55", terminal.MacAddress);
                Assert.Equal("Demo", terminal.Project);
            }
        }

        [Fact]
        public void DownloadServerNeedsABoundDevice()
        {
            var service = new DeviceService(new Progress<TransferResult>());

            Assert.Throws<InvalidOperationException>(() => service.ConfigureDownloadServerAddress("127.0.0.1").GetAwaiter().GetResult());
        }
    }
}
