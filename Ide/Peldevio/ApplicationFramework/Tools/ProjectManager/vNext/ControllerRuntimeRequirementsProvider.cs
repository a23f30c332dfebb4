/*
 * Reports the serial ports and TCP/UDP server ports that the project's controllers need at
 * runtime, as one RuntimeRequirements value. The exported class resolves the project item finder
 * lazily and walks each controller's data source to its driver. Only drivers that implement
 * ICommunicationPortUsage contribute ports.
 */
using Core.Api.RuntimeRequirement;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Sockets;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    /// <summary>
    /// Provides runtime requirements for controllers.
    /// The port numbers are the union of the port numbers for drivers that the controller uses.
    /// </summary>
    [Export(typeof(IRuntimeRequirementsProvider))]
    internal class ControllerRuntimeRequirementsProvider : IRuntimeRequirementsProvider
    {
        /// <summary>
        /// Lazy so the finder is resolved only when requirements are first requested, not when the
        /// exporter builds the provider.
        /// </summary>
        private readonly ILazy<IProjectItemFinder> m_projectItemFinder;

        /// <summary>
        /// Parameterless path used when MEF creates the export; it pulls the finder from the global
        /// service container.
        /// </summary>
        public ControllerRuntimeRequirementsProvider()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>()) { }

        /// <summary>
        /// Lets callers inject the finder directly; a null argument fails the assertion.
        /// </summary>
        public ControllerRuntimeRequirementsProvider(ILazy<IProjectItemFinder> projectItemFinder)
        {
            Assert.IsNotNull(projectItemFinder, "projectItemFinder が null。");
            m_projectItemFinder = projectItemFinder;
        }

        /// <summary>
        /// Display name taken from the localized text resources.
        /// </summary>
        string IRuntimeRequirementsProvider.Name => TextsIde.Controller;

        RuntimeRequirements IRuntimeRequirementsProvider.GetRuntimeRequirements()
        {
            // Drivers that do not implement ICommunicationPortUsage are dropped by OfType, so they
            // add no ports.
            var controllers = m_projectItemFinder.Value.GetProjectItems<ControllerProjectItem>();
            var drivers = controllers
                .Select(controller => controller.ContainedObject as IDataSourceContainer)
                .Select(dataSource => dataSource.DriverObject)
                .OfType<CommunicationPortUsage.ICommunicationPortUsage>()
                .ToArray();

            // ドライバが使用しているCOMポートを集めて、RuntimeRequirementsを作る。
            var serialPorts = drivers.SelectMany(d => d.AssignedSerialPorts).ToArray();

            // ドライバが使用しているTcp/Udpポートを集めて、RuntimeRequirementsを作る。
            var usedTcpPorts = CreatePortRequirements(drivers);

            // Controllers contribute no reverse proxy or certificate setting, so both are passed
            // as null.
            return new RuntimeRequirements(serialPorts, usedTcpPorts, usedReverseProxySetting: null, usedCertificateSetting: null);
        }

        /// <summary>
        /// Ports are concatenated without deduplication, so a port assigned by two drivers appears
        /// twice.
        /// </summary>
        private static ServerPortRequirement[] CreatePortRequirements(IReadOnlyCollection<CommunicationPortUsage.ICommunicationPortUsage> drivers)
        {
            var udpPorts = drivers
                .SelectMany(d => d.AssignedTcpServerPorts)
                .Select(port => new ServerPortRequirement(ProtocolType.Tcp, port))
                .ToArray();

            var tcpPorts = drivers.SelectMany(d => d.AssignedUdpServerPorts)
                .Select(port => new ServerPortRequirement(ProtocolType.Udp, port))
                .ToArray();

            // Result lists every TCP requirement first, then every UDP one; for example, drivers
            // with TCP 502 and UDP 161 give [Tcp 502, Udp 161].
            return udpPorts.Concat(tcpPorts).ToArray();
        }
    }
}
