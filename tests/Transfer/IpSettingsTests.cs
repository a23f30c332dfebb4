using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Transfer;
using Xunit;

namespace Tests.Transfer
{
    public class IpSettingsTests
    {
        [Fact]
        public void OkClearsDhcpPortsAndWritesStaticAddressesBackInCanonicalForm()
        {
            var viewModel = new IpSettingsViewModel(new Dictionary<int, string> { { 0, "SMSC95001" }, { 1, "LAN A" }, { 2, "LAN B" } });
            Assert.Equal(new[] { "LAN A", "LAN B" }, viewModel.PortInfos.Select(p => p.Name));
            var dhcp = viewModel.PortInfos[0];
            dhcp.Dhcp = true;
            dhcp.IpAddress = "127.0.0.5";
            dhcp.Dns1 = "127.0.0.6";
            var fixedPort = viewModel.PortInfos[1];
            fixedPort.IpAddress = "127.000.000.001";
            fixedPort.SubnetMask = "255.255.255.000";

            Assert.True(viewModel.ValidateInput());

            Assert.Equal(string.Empty, dhcp.IpAddress);
            Assert.Equal(string.Empty, dhcp.Dns1);
            Assert.Equal("127.0.0.1", fixedPort.IpAddress);
            Assert.Equal("255.255.255.0", fixedPort.SubnetMask);
            Assert.Equal(string.Empty, fixedPort.DefaultGateway);
        }
    }
}
