/*
 * Collects the serial and server ports that the project's controllers need at runtime, for whoever
 * consumes the exported IRuntimeRequirementsProvider. Each controller project item's driver object
 * is read, and drivers implementing ICommunicationPortUsage1 report serial ports with their mode,
 * while other drivers report bare port names. Duplicate serial ports are merged, and TCP and UDP
 * server ports are gathered from every driver.
 */
using Core.Api.RuntimeRequirement;
using CommunicationPortUsage;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    [Export(typeof(IRuntimeRequirementsProvider))]
    internal class ControllerRuntimeRequirementsProvider : IRuntimeRequirementsProvider
    {
        private readonly ILazy<IProjectItemFinder> projectItemFinderLazy;

        /// <summary>
        /// Parameterless constructor for composition; it takes the finder lazily from the service
        /// container, so nothing is resolved until requirements are first requested.
        /// </summary>
        public ControllerRuntimeRequirementsProvider()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
        {
        }

        public ControllerRuntimeRequirementsProvider(ILazy<IProjectItemFinder> projectItemFinderLazy)
        {
            Assert.IsNotNull(projectItemFinderLazy, "ProjectItemFinder must not be null");
            this.projectItemFinderLazy = projectItemFinderLazy;
        }

        string IRuntimeRequirementsProvider.Name => TextsIde.Controller;

        RuntimeRequirements IRuntimeRequirementsProvider.GetRuntimeRequirements()
        {
            // Except drops from the second list any driver already in the first, so a driver that
            // implements both interfaces gives its serial ports only through its setups and is not
            // counted twice.
            var communicationPortUsages1 = GetCommunicationPortUsages<ICommunicationPortUsage1>();
            var communicationPortUsages = GetCommunicationPortUsages<ICommunicationPortUsage>();
            var unusedCommunicationPortUsages = communicationPortUsages.Except(communicationPortUsages1);

            // if a serial port has been added to the project more than once, filter out duplicates when SerialPortRequirements are created
            var serialPortRequirements = new List<SerialPortRequirement>();
            // Bare-port requirements come first, then setup-based ones; Distinct keeps the first
            // copy of each equal requirement.
            foreach (var serialPortRequirement in GetSerialPortRequirements(unusedCommunicationPortUsages).Concat(GetSerialPortRequirements1(communicationPortUsages1)).Distinct())
            {
                serialPortRequirements.Add(serialPortRequirement);
            }

            // Every ICommunicationPortUsage driver, including ICommunicationPortUsage1 ones, contributes TCP and UDP server ports.
            var serverPortRequirements = GetRouterServerPortRequirements(communicationPortUsages);
            return new RuntimeRequirements(serialPortRequirements.ToArray(), serverPortRequirements);
        }

        private SerialPortRequirement[] GetSerialPortRequirements(IEnumerable<ICommunicationPortUsage> portUsages)
        {
            return portUsages.SelectMany(p => p.AssignedSerialPorts.Select(i => new SerialPortRequirement(i))).ToArray();
        }

        private SerialPortRequirement[] GetSerialPortRequirements1(IEnumerable<ICommunicationPortUsage1> portUsages)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException when Mode names no
            // SerialPortType.
            return portUsages.SelectMany(p => p.AssignedSerialPortSetups.Select(s => new SerialPortRequirement(s.Port, (SerialPortType)Enum.Parse(typeof(SerialPortType), s.Mode)))).ToArray();
        }

        private static ServerPortRequirement[] GetRouterServerPortRequirements(IEnumerable<ICommunicationPortUsage> portUsages)
        {
            // The result lists all TCP ports before all UDP ports; unlike serial ports, repeated
            // server ports are not merged.
            var tcpServerPorts = portUsages.SelectMany(p => p.AssignedTcpServerPorts).Select(p => new ServerPortRequirement(System.Net.Sockets.ProtocolType.Tcp, p)).ToArray();
            var udpServerPorts = portUsages.SelectMany(p => p.AssignedUdpServerPorts).Select(p => new ServerPortRequirement(System.Net.Sockets.ProtocolType.Udp, p)).ToArray();
            return tcpServerPorts.Concat(udpServerPorts).ToArray();
        }

        private IReadOnlyCollection<T> GetCommunicationPortUsages<T>()
        {
            // Every call queries the project again, so GetRuntimeRequirements scans the
            // controllers twice. OfType drops drivers that do not implement T and null drivers,
            // and ToArray fixes the result so that later Except and Concat calls do not query the
            // project again.
            return projectItemFinderLazy.Value
                .GetProjectItems<ControllerProjectItem>()
                .Select(ci => ci.ContainedObject as IDataSourceContainer)
                .Select(dc => dc.DriverObject)
                .OfType<T>()
                .ToArray();
        }
    }
}
