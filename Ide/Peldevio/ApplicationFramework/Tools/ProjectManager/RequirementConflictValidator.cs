/*
 * Checks that the runtime requirements declared by all providers don't claim the same server or
 * serial ports, and that they don't clash with the project's system requirements. Validate gathers
 * each provider's requirements into a dictionary keyed by provider name. It then runs the server
 * port check, once for TCP and once for UDP, followed by the serial port check. Each check groups
 * requirements with the names of the providers that asked for them and splits them into clashes
 * between providers and clashes with system requirements. It adds one compiler error per offending
 * group, and validation succeeds only when nothing was reported.
 */
using Core.Api.RuntimeRequirement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using PeldevioRuntimeRequirements = Core.Api.RuntimeRequirement.RuntimeRequirements;

using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

using ApplicationSerialPortType = Peldevio.ApplicationFramework.Interfaces.SystemRequirements.SerialPortType;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// Exported through MEF as an IProjectValidator, so the composition container creates it
	/// through the parameterless constructor.
	/// </summary>
	[System.ComponentModel.Composition.Export(typeof(IProjectValidator))]
	internal sealed class RequirementConflictValidator : ProjectValidatorBase
	{
		/// <summary>
		/// One shared comparer instance decides which server port requirements fall into the same
		/// group in GetAllServerPortsWithDetectedConflicts.
		/// </summary>
		private static readonly ServerPortCollisionEqualityComparer s_serverPortComparer =
			new ServerPortCollisionEqualityComparer();

		private readonly ILazy<IRuntimeRequirementsService> m_runtimeRequirementsService;
		private readonly ILazy<IProjectManager> m_projectManager;

		/// <summary>
		/// Takes lazy handles to the three services from the service container and passes them to
		/// the main constructor.
		/// </summary>
		public RequirementConflictValidator()
			: this(ServiceContainerCF.GetServiceLazy<IRuntimeRequirementsService>(),
				ServiceContainerCF.GetServiceLazy<IErrorListService>(),
				ServiceContainerCF.GetServiceLazy<IProjectManager>())
		{ }

		public RequirementConflictValidator(ILazy<IRuntimeRequirementsService> runtimeRequirementsService, ILazy<IErrorListService> errorListService,
			ILazy<IProjectManager> projectManager) :
			base(errorListService)
		{
			// Both handles are read through .Value during Validate, so a null here would only fail
			// later without this check.
			Assert.IsNotNull(runtimeRequirementsService);
			Assert.IsNotNull(projectManager);

			m_runtimeRequirementsService = runtimeRequirementsService;
			m_projectManager = projectManager;
		}

		public override bool Validate()
		{
			// Provider names become dictionary keys, so ToDictionary throws if two providers share
			// a name.
			IDictionary<string, PeldevioRuntimeRequirements> runtimeRequirements = GetRuntimeRequirements();

			// Both checks run before the results are combined, so serial port errors are still
			// reported when server port conflicts were already found.
			bool serverPortConflictsDetected = !CheckForServerPortConflicts(runtimeRequirements, m_projectManager.Value!.Project!.SystemRequirements!);
			bool serialPortConflictsDetected = !CheckForSerialPortConflicts(runtimeRequirements, m_projectManager.Value.Project.SystemRequirements!);

			// Successful only if neither conflicts have been detected.
			return !serverPortConflictsDetected && !serialPortConflictsDetected;
		}

		private static string GetProviderNameReport(IEnumerable<string> providerNames)
		{
			return string.Join(", ", providerNames);
		}

		private static IReadOnlyCollection<IGrouping<ServerPortRequirement, string>>
			GetAllServerPortsWithDetectedConflicts(IDictionary<string, PeldevioRuntimeRequirements> runtimeRequirements)
		{
			// Flattens every provider's server ports into (requirement, provider name) pairs; a
			// provider listing the same port twice contributes two pairs.
			var allServerPortCollisions = runtimeRequirements.SelectMany(providerWithRequirements =>
						providerWithRequirements.Value.ServerPorts.Select(serverPortReq =>
							new KeyValuePair<ServerPortRequirement, string>(serverPortReq, providerWithRequirements.Key)));

			// Groups with a single provider are kept too, because a port used by only one provider
			// can still clash with a system requirement.
			return allServerPortCollisions
				.GroupBy(serverPortCollision => serverPortCollision.Key, serverPortCollision => serverPortCollision.Value, s_serverPortComparer)
				.ToArray();
		}

		private static IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> RemoveIgnoredServerPortsFromCollisions(
				IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> serverPortCollisions, IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> ignoredServerPorts, ProtocolType protocolType)
		{
			// Example: TCP 8080 from providers A and B stays, while TCP 8081 from A alone is
			// dropped, as is any group already counted as a system clash.
			return serverPortCollisions
				.Where(serverPortCollision => serverPortCollision.Key.ProtocolType == protocolType)
				.Except(ignoredServerPorts)
				.Where(serverPortsCollisionGrouped => serverPortsCollisionGrouped.Count() > 1)
				.ToArray();
		}

		private static IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> GetIgnoredServerPortCollisions(
				IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> serverPortCollisions, IEnumerable<IServerPortRequirement> ignoredServerPortRequirements, ProtocolType protocolType)
		{
			return serverPortCollisions
				.Where(serverPortCollision => serverPortCollision.Key.ProtocolType == protocolType)
				.Where(serverPortCollision => ignoredServerPortRequirements.Any(ignoredServerPort => ServerPortMatchesSystemRequirement(ignoredServerPort, serverPortCollision.Key.PortNumber)))
				.ToArray();
		}

		private static bool ServerPortMatchesSystemRequirement(IServerPortRequirement serverPortRequirement, int portToMatch)
		{
			// Single port requirement
			if (serverPortRequirement.EndOfRange is null)
			{
				return serverPortRequirement.Number == portToMatch;
			}

			// Port range requirement
			else
			{
				// The range is inclusive at both ends: Number 5000 with EndOfRange 5010 matches
				// 5000 and 5010 but not 5011.
				return serverPortRequirement.Number <= portToMatch && portToMatch <= serverPortRequirement.EndOfRange;
			}
		}

		private static string GetProtocolTypeString(ProtocolType protocolType)
		{
			// Callers only pass groups already filtered to Tcp or Udp, so the throwing branch is
			// reached only for any other protocol value.
			string typeString = protocolType switch
			{
				ProtocolType.Tcp => TextsIde.ServerTcp,
				ProtocolType.Udp => TextsIde.ServerUdp,
				_ => throw new AssertException($"Unexpected value for {nameof(ProtocolType)}; Only TCP and UDP supported: [{protocolType}]"),
			};

			return typeString;
		}

		private static IReadOnlyCollection<IGrouping<SerialPortRequirement, string>> GetAllSerialPortsWithDetectedConflicts(IDictionary<string, PeldevioRuntimeRequirements> runtimeRequirements)
		{
			var allSerialPortConflicts = runtimeRequirements.SelectMany(providerWithRequirements =>
				providerWithRequirements.Value.SerialPorts.Select(serialPortReq =>
					new KeyValuePair<SerialPortRequirement, string>(serialPortReq, providerWithRequirements.Key)));

			// Unlike server ports, serial requirements are grouped by their own equality rather
			// than by a custom comparer.
			return allSerialPortConflicts
				.GroupBy(serialPortConflict => serialPortConflict.Key, serialPortConflict => serialPortConflict.Value)
				.ToArray();
		}

		private IDictionary<string, PeldevioRuntimeRequirements> GetRuntimeRequirements()
		{
			var allRuntimeRequirementProviders =
				m_runtimeRequirementsService.Value!.RuntimeRequirementsProviders;

			// Each provider's GetRuntimeRequirements is called once here; all later checks work on
			// this one snapshot.
			var runtimeRequirements = allRuntimeRequirementProviders.ToDictionary(
				provider => provider.Name, provider => provider.GetRuntimeRequirements());
			return runtimeRequirements;
		}

		private bool CheckForServerPortConflicts(IDictionary<string, PeldevioRuntimeRequirements> runtimeRequirements, ISystemRequirements systemRequirements)
		{
			bool noTcpServerPortConflicts = CheckForServerPortConflicts(runtimeRequirements, systemRequirements.TcpServerPortRequirements, ProtocolType.Tcp);
			bool noUdpServerPortConflicts = CheckForServerPortConflicts(runtimeRequirements, systemRequirements.UdpServerPortRequirements, ProtocolType.Udp);

			// Successful only if both TCP & UDP pass without conflicts.
			return noTcpServerPortConflicts && noUdpServerPortConflicts;
		}

		private bool CheckForServerPortConflicts(IDictionary<string, PeldevioRuntimeRequirements> runtimeRequirements, IEnumerable<IServerPortRequirement> ignoredServerPorts, ProtocolType protocolType)
		{
			// Recomputed on each per-protocol call; the protocol filter is applied by the two
			// helpers below.
			var serverPortsWithDetectedConflicts = GetAllServerPortsWithDetectedConflicts(runtimeRequirements);
			IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> ignoredConflictingServerPorts =
					GetIgnoredServerPortCollisions(serverPortsWithDetectedConflicts, ignoredServerPorts, protocolType);
			IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> unexpectedConflicts =
					RemoveIgnoredServerPortsFromCollisions(serverPortsWithDetectedConflicts, ignoredConflictingServerPorts, protocolType);

			// Provider clashes list only provider names, while system clashes add the localized
			// system requirements label as an extra contributor.
			DoReportAllConflictingServerPorts(unexpectedConflicts, Array.Empty<string>());
			DoReportAllConflictingServerPorts(ignoredConflictingServerPorts, new[] { TextsIde.SystemRequirements });

			// Successful only if neither conflicts with the system requirements nor between providers have been detected.
			return !ignoredConflictingServerPorts.Any() && !unexpectedConflicts.Any();
		}

		private void DoReportAllConflictingServerPorts(IReadOnlyCollection<IGrouping<ServerPortRequirement, string>> conflictingServerPorts,
				IReadOnlyCollection<string> additionalContributors)
		{
			foreach (var conflictingServerPort in conflictingServerPorts)
			{
				IEnumerable<string> contributors = conflictingServerPort.Concat(additionalContributors);
				ReportServerPortError(conflictingServerPort.Key.ProtocolType, conflictingServerPort.Key.PortNumber, contributors);
			}
		}

		private void ReportServerPortError(ProtocolType protocolType, int portNumber,
			IEnumerable<string> contributingProviderNames)
		{
			// Format arguments are the protocol label, the port number, then the contributor names
			// joined as "A, B".
			ErrorListService.AddNewCompilerError(
				string.Format(TextsIde.DetectedServerPortConflict, GetProtocolTypeString(protocolType), portNumber,
					GetProviderNameReport(contributingProviderNames)), false);
		}

		private bool CheckForSerialPortConflicts(IDictionary<string, PeldevioRuntimeRequirements> runtimeRequirements, ISystemRequirements systemRequirements)
		{
			var serialPortsWithDetectedConflicts = GetAllSerialPortsWithDetectedConflicts(runtimeRequirements);
			IReadOnlyCollection<IGrouping<SerialPortRequirement, string>> ignoredConflictingSerialPorts =
				RemoveIgnoredSerialPortsFromCollisions(serialPortsWithDetectedConflicts, systemRequirements.SerialPortTypes);
			IReadOnlyCollection<IGrouping<SerialPortRequirement, string>> unexpectedConflicts = GetSerialPortConflictsWithAlternativeType(serialPortsWithDetectedConflicts);

			if (unexpectedConflicts.Any())
			{
				DoError(unexpectedConflicts, ErrorType.SerialPortConflictWithAlternativeType);
			}

			if (ignoredConflictingSerialPorts.Any())
			{
				DoError(ignoredConflictingSerialPorts, ErrorType.SerialPortConflictWithAlternativeTypeWithExistingFile);
			}

			// A port fails only when it appears in more than one requirement group or clashes with
			// a system entry; a single group shared by several providers is not reported.
			return !ignoredConflictingSerialPorts.Any() && !unexpectedConflicts.Any();
		}

		private IReadOnlyCollection<IGrouping<SerialPortRequirement, string>>
			RemoveIgnoredSerialPortsFromCollisions(IReadOnlyCollection<IGrouping<SerialPortRequirement, string>> serialPortCollisions,
				IDictionary<int, ApplicationSerialPortType> ignoredSerialPorts)
		{
			// For each collision group, picks system entries on the same port number whose type
			// differs, skipping pairs where either type is zero. The two enum types are compared
			// by integer value, and each match is rebuilt as a SerialPortRequirement carrying the
			// system's type.
			var ignoredSerialPortRequirements = serialPortCollisions
				.SelectMany(serialPortCollision => ignoredSerialPorts
					.Where(ignoredSerialPort => ignoredSerialPort.Key == serialPortCollision.Key.PortNumber
						&& (int)ignoredSerialPort.Value != (int)serialPortCollision.Key.SerialPortType
						&& ignoredSerialPort.Value != 0
						&& serialPortCollision.Key.SerialPortType != 0)
					.Select(ignoredSerialPort => new SerialPortRequirement(ignoredSerialPort.Key, (Core.Api.RuntimeRequirement.SerialPortType)ignoredSerialPort.Value)))
				.GroupBy(serialPortRequirement => serialPortRequirement, serialPortRequirement => $"{serialPortRequirement.PortNumber}")
				.ToList()
				.AsReadOnly();

			return ignoredSerialPortRequirements;
		}

		private IReadOnlyCollection<IGrouping<SerialPortRequirement, string>>
			GetSerialPortConflictsWithAlternativeType(IReadOnlyCollection<IGrouping<SerialPortRequirement, string>> serialPortCollisions)
		{
			// Example: two providers asking for port 1 with different requirements give two groups
			// with PortNumber 1, so port 1 yields one entry, the first group, whose type then
			// appears in the message.
			var serialPortsWithDifferingTypes = serialPortCollisions.GroupBy(_ => _.Key.PortNumber).Where(portTypesGroup => portTypesGroup.Count() > 1).Select(portTypesGroup => portTypesGroup.First()).ToList();
			return serialPortsWithDifferingTypes;
		}

		private void DoError(IReadOnlyCollection<IGrouping<SerialPortRequirement, string>> serialPortCollisions, ErrorType errorType)
		{
			foreach (var groupedSerialPortCollisions in serialPortCollisions)
			{
				// Only the group key reaches the message; the provider names inside the group are
				// not reported.
				ReportSerialPortError(groupedSerialPortCollisions.Key, errorType);
			}
		}

		private void ReportSerialPortError(Core.Api.RuntimeRequirement.SerialPortRequirement serialPortRequirement, ErrorType errorType)
		{
			// The alternative-type error names the port and the requested type, while the other
			// kind names only the port.
			string errorMessageFormat = errorType == ErrorType.SerialPortConflictWithAlternativeType
				? TextsIde.DetectedSerialPortModeConflict
				: TextsIde.DetectedSerialPortConflict;
			object[] errorMessageParameters = errorType == ErrorType.SerialPortConflictWithAlternativeType
				? new object[] { serialPortRequirement.PortNumber, serialPortRequirement.SerialPortType }
				: new object[] { serialPortRequirement.PortNumber };

			ErrorListService.AddNewCompilerError(string.Format(errorMessageFormat, errorMessageParameters), false);
		}

		/// <summary>
		/// Selects which message format and arguments ReportSerialPortError uses.
		/// </summary>
		private enum ErrorType
		{
			SerialPortConflictWithAlternativeType,
			SerialPortConflictWithAlternativeTypeWithExistingFile
		}
	}
}
