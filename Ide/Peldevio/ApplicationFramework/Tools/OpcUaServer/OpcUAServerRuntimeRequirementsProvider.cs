/*
 * Exported through MEF as one runtime requirements provider among others. Each call to
 * GetRuntimeRequirements reads the server root component from the lazily held server service and
 * turns its Port into a single TCP server-port requirement. Serial ports, reverse proxies and
 * certificates are left null.
 */
using Core.Api.RuntimeRequirement;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using System.ComponentModel.Composition;
using System.Net.Sockets;

namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    /// <summary>
    /// Declares the TCP port that the configured OPC UA server must be able to listen on at
    /// runtime.
    /// </summary>
    [Export(typeof(IRuntimeRequirementsProvider))]
    internal class OpcUAServerRuntimeRequirementsProvider : IRuntimeRequirementsProvider
    {
        /// <summary>
        /// The Value is read only inside GetRuntimeRequirements, so constructing the provider never
        /// touches the server service.
        /// </summary>
        private readonly ILazy<IOpcUaServerServiceIde> m_OpcUaServerServiceIde;

        /// <summary>
        /// Used when the export is created; it fetches the lazy service from the service container.
        /// </summary>
        public OpcUAServerRuntimeRequirementsProvider()
          : this(ServiceContainerCF.GetServiceLazy<IOpcUaServerServiceIde>())
        {
        }

        /// <summary>
        /// Lets a caller pass in its own lazy service.
        /// </summary>
        public OpcUAServerRuntimeRequirementsProvider(ILazy<IOpcUaServerServiceIde> opcUaServerServiceIde)
        {
            Assert.IsNotNull<ILazy<IOpcUaServerServiceIde>>(opcUaServerServiceIde, "Is neccssary for the external requirements handling");
            m_OpcUaServerServiceIde = opcUaServerServiceIde;
        }

        string IRuntimeRequirementsProvider.Name => TextsIde.OpcUaServerSettingsPropertyPageTitle;

        RuntimeRequirements IRuntimeRequirementsProvider.GetRuntimeRequirements()
        {
            var serverConfigComponent = m_OpcUaServerServiceIde.Value.GetOpcUaServerRootComponentOrNull();

            // When there is no server root component, no requirements are declared at all.
            if (serverConfigComponent is null)
                return new RuntimeRequirements(null, null, null, null);

            // The port is read on each call, so a changed server port shows up the next time
            // requirements are gathered.
            var serverPortRequirement = new ServerPortRequirement(
                ProtocolType.Tcp,
                serverConfigComponent.Port,
                new NetworkInterface[0]
            );

            // Only the server-port slot, the second argument, is filled.
            return new RuntimeRequirements(null, new[] { serverPortRequirement }, null, null);
        }
    }
}
