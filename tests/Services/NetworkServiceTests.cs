using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Network;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// The network service tells of a network change when the panel's operational IP addresses differ from the known ones.
    /// </summary>
    public class NetworkServiceTests
    {
        private sealed class Network : NetworkServiceBase
        {
            public IList<string> Addresses = new List<string> { "192.0.2.10", "198.51.100.10" };

            protected override IList<string> GetOperationalIpAddresses() => new List<string>(Addresses);

            public IList<string> Known => CurrentOperationalIpAddresses;

            public bool Changed() => AvailableOperationalIpAddressesChanged();
        }

        [Fact]
        public void AnAddressThatIsGoneOrNewIsANetworkChange()
        {
            var network = new Network();
            Assert.Equal(2, network.Known.Count);
            Assert.False(network.Changed());

            network.Addresses.RemoveAt(1);
            Assert.True(network.Changed());
            Assert.False(network.Changed());

            network.Addresses.Add("203.0.113.10");
            Assert.True(network.Changed());
        }
    }
}
