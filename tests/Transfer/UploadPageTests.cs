using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Transfer;
using Transfer.Communication;
using TransferPanel;
using Xunit;

namespace Tests.Transfer
{
    // The panel stand-in listens on the terminal port: its tests run one at a time.
    [Collection("TransferPanel")]
    public class UploadPageTests
    {
        /// <summary>
        /// The upload page's transfer step: the selected panel's address is found again by its hardware
        /// id (the transfer service's GetIpAddressAsync with the device entry's SerialNumber), then the
        /// page checks that the panel answers (TerminalSelector.IsFirstDeviceAvailable); a panel that
        /// has gone away does not.
        /// </summary>
        [Fact]
        public void ThePanelIsFoundByItsHardwareIdAndAnswersUntilItGoesAway()
        {
            var gui = typeof(TransferService).Assembly;
            var settings = new Dictionary<string, string>
            {
                { "MAC", "00-11-22-33-44-55" }, { "DHCP", "No" }, { "IP_address", "127.0.0.1" },
                { "memfs", "2.15" }, { "Fw_Name", "Demo.exe" }, { "Konduktor_Version", "2.15" }
            };
            var deviceType = gui.GetType("DeviceEntry", true);
            var device = Activator.CreateInstance(deviceType, new TerminalInfo { MacAddress = "00-11-22-33-44-55" });
            var selectorType = gui.GetType("TerminalSelector", true);
            var selector = Activator.CreateInstance(selectorType, (ReduiX.Dispatch)(action => { }), null);
            Func<string, bool> isAvailable = address =>
                ((Task<bool>)selectorType.GetMethod("IsFirstDeviceAvailable").Invoke(selector, new object[] { address })).Result;

            string ip;
            using (new PanelStandIn(IPAddress.Loopback, settings))
            {
                ip = new TransferService().GetIpAddressAsync((string)deviceType.GetProperty("SerialNumber").GetValue(device)).Result;

                Assert.Equal("127.0.0.1", ip);
                Assert.True(isAvailable(ip));
            }

            Assert.False(isAvailable(ip));
        }
    }
}
