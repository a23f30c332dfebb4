using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Transfer;
using TransferPanel;
using Xunit;

namespace Tests.Transfer
{
    // The panel stand-in listens on the terminal port: its tests run one at a time.
    [Collection("TransferPanel")]
    public class UploadPageTests
    {
        /// <summary>
        /// The upload page's transfer step checks that the panel at the typed address answers
        /// (TerminalSelector.IsFirstDeviceAvailable); a panel that has gone away does not. (Finding
        /// panels is ProjectTransferTests'.)
        /// </summary>
        [Fact]
        public void ThePanelAnswersUntilItGoesAway()
        {
            var selectorType = typeof(TransferService).Assembly.GetType("TerminalSelector", true);
            var selector = Activator.CreateInstance(selectorType, (ReduiX.Dispatch)(action => { }), null);
            Func<bool> isAvailable = () =>
                ((Task<bool>)selectorType.GetMethod("IsFirstDeviceAvailable").Invoke(selector, new object[] { "127.0.0.1" })).Result;

            using (new PanelStandIn(IPAddress.Loopback, new Dictionary<string, string>()))
            {
                Assert.True(isAvailable());
            }

            Assert.False(isAvailable());
        }
    }
}
