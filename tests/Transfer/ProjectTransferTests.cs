using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Transfer.Transfer;
using TransferPanel;
using Xunit;

namespace Tests.Transfer
{
    // The panel stand-in listens on the terminal port: its tests run one at a time.
    [Collection("TransferPanel")]
    public class ProjectTransferTests
    {
        /// <summary>
        /// The transfer window's poll (its timer's RequestConnectedTerminals) finds the panel through
        /// the transfer library's client, and the panel's settings come back in the reply form the
        /// window decodes into its terminal list.
        /// </summary>
        [Fact]
        public void PollFindsThePanelInTheWindowsReplyForm()
        {
            var settings = new Dictionary<string, string>
            {
                { "MAC", "00-11-22-33-44-55" }, { "DHCP", "No" }, { "IP_address", "127.0.0.1" }, { "netmask", "255.0.0.0" },
                { "memfs", "2.15" }, { "Fw_Name", "Demo.exe" }, { "Konduktor_Version", "2.15" }
            };
            using (new PanelStandIn(IPAddress.Loopback, settings))
            {
                var transfer = new ProjectTransfer();
                transfer.Init();
                transfer.Open();
                var replies = new BlockingCollection<string>();
                transfer.ConnectedTerminalReply += (sender, e) => replies.Add((string)((ObjectEventArgs)e).Object);

                transfer.RequestConnectedTerminals();

                string reply;
                Assert.True(replies.TryTake(out reply, 5000));
                Assert.StartsWith("reply=getip;mac=00-11-22-33-44-55;dhcp=No;ip=127.0.0.1;mask=255.0.0.0;", reply);
                Assert.Contains(";project=Demo;", reply);
                transfer.Close();
            }
        }
    }
}
