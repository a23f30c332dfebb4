/*
 * Builds application manifests from three lazily resolved services: runtime requirements gathered
 * from every registered provider, the project's environment requirements, and whether all serial
 * ports must be reserved. The abstract base turns these inputs into version-specific
 * AppRequirements. It starts from the project's base requirements, copies software versions and
 * operating system entries, delegates hardware, network and time settings to a shared setup call,
 * and then assigns certificate settings. Each sealed subclass reports its manifest version and, in
 * CreateApplicationManifest, queries the services, builds the matching requirements and wraps them
 * in a manifest with AutoStart set to true.
 */
using Userland.Packaging.Metadata;
using Core.Api.RuntimeRequirement;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// Shared by both manifest builders; subclasses supply the version and the manifest type while
	/// reusing the requirement-gathering helpers below.
	/// </summary>
	internal abstract class ApplicationManifestBuilderBase : IApplicationManifestBuilder
	{
		/// <summary>
		/// Services are held lazily, so each is resolved through Value only when a manifest is
		/// built, not when the builder is constructed.
		/// </summary>
		private readonly ILazy<IRuntimeRequirementsService> _runtimeRequirementsService;
		private readonly ILazy<IProjectRuntimeRequirementsService> _projectRuntimeRequirementsService;
		private readonly ILazy<ISerialPortReservationService> _serialPortReservationService;

		/// <summary>
		/// Each argument is asserted non-null; the services themselves are not resolved here.
		/// </summary>
		protected ApplicationManifestBuilderBase(ILazy<IRuntimeRequirementsService> runtimeRequirementsService, ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService, ILazy<ISerialPortReservationService> serialPortReservationService)
		{
			global::Core.Utilities.Assertion.Assert.IsNotNull(runtimeRequirementsService, "projectRuntimeRequirementsProviderService");
			_runtimeRequirementsService = runtimeRequirementsService;
			global::Core.Utilities.Assertion.Assert.IsNotNull(projectRuntimeRequirementsService, "projectRuntimeRequirementsProviderService");
			_projectRuntimeRequirementsService = projectRuntimeRequirementsService;
			global::Core.Utilities.Assertion.Assert.IsNotNull(serialPortReservationService, "serialPortReservationService");
			_serialPortReservationService = serialPortReservationService;
		}

		public abstract ApplicationManifestVersion ApplicationManifestVersion { get; }

		public abstract ManifestBase CreateApplicationManifest(Guid projectUid, string projectName, string startupFileName, ISystemRequirements systemRequirements);

		protected IReadOnlyCollection<RuntimeRequirements> GetRuntimeRequirementsElements()
		{
			List<RuntimeRequirements> list = new List<RuntimeRequirements>();
			// Asks each registered provider once for its requirements, in the order the service
			// lists them, so the result has one element per provider.
			foreach (RuntimeRequirements item in _runtimeRequirementsService.Value.RuntimeRequirementsProviders.Select((IRuntimeRequirementsProvider provider) => provider.GetRuntimeRequirements()))
			{
				list.Add(item);
			}
			// Wrapped read-only so the Create methods that receive it cannot add or remove
			// entries.
			return new System.Collections.ObjectModel.ReadOnlyCollection<RuntimeRequirements>(list);
		}

		protected ProjectEnvironmentRequirements GetProjectRuntimeRequirements()
		{
			return _projectRuntimeRequirementsService.Value.GetProjectEnvironmentRequirements();
		}

		/// <summary>
		/// Yields true or null, never false: when no reservation of all serial ports is required,
		/// null is passed on to the setup call instead of false.
		/// </summary>
		protected bool? GetAllSerialPortsNeededReservationFlag()
		{
			if (!_serialPortReservationService.Value.RequiresAllSerialPortsReservation())
			{
				return null;
			}
			return true;
		}

		protected Userland.Packaging.Metadata.v1.AppRequirements CreateAppRequirementsV1(ISystemRequirements systemRequirements, ProjectEnvironmentRequirements projectEnvironmentRequirements, IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection, bool? allowReservationOfAllSerialPorts)
		{
			// Starts from the project's base requirements and then overwrites the software version
			// fields with the project's external software configuration.
			Userland.Packaging.Metadata.v1.AppRequirements appRequirements = ApplicationManifestCreator.GetAppRequirementsFromProject();
			appRequirements.Software.OS3Version = projectEnvironmentRequirements.ExternalSoftwareConfig.Os3Version;
			appRequirements.Software.MsvcVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.MsVc;
			appRequirements.Software.X3ImageVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.X3ImageVersion;
			appRequirements.Software.WebView2RuntimeVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.WebView2VersionString;
			appRequirements.Software.DotnetRuntimeVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.SelfContainedDotNetFrameworkMinimalVersion;
			// Operating system entries are appended rather than replacing any already present, and
			// each is re-created with only its System and Version values.
			foreach (Userland.Packaging.Metadata.OperatingSystemRequirement item in projectEnvironmentRequirements.ExternalSoftwareConfig.OperatingSystemRequirements)
			{
				appRequirements.Software.OperatingSystems.Add(new Userland.Packaging.Metadata.OperatingSystemRequirement
				{
					System = item.System,
					Version = item.Version
				});
			}
			// Hardware, network and time sections are filled in place from the same inputs,
			// including the serial-port flag.
			ApplicationManifestCreator.SetupAppRequirements(appRequirements.Hardware, appRequirements.Network, appRequirements.Time, projectEnvironmentRequirements, systemRequirements, runtimeRequirementsCollection, allowReservationOfAllSerialPorts);
			// Certificates are assigned last, replacing whatever the base requirements held, and
			// are built from the runtime requirements of all providers.
			appRequirements.Software.Certificates = ApplicationManifestCreatorHelpers.CreateCertificateSettingsForNetProtocol(runtimeRequirementsCollection);
			return appRequirements;
		}

		/// <summary>
		/// Follows the same steps as CreateAppRequirementsV1 but starts from the V2 base
		/// requirements and builds certificates with the OPC UA helper instead of the Net protocol
		/// helper.
		/// </summary>
		protected Userland.Packaging.Metadata.v2.AppRequirements CreateAppRequirementsV2(ISystemRequirements systemRequirements, ProjectEnvironmentRequirements projectEnvironmentRequirements, IReadOnlyCollection<RuntimeRequirements> runtimeRequirementsCollection, bool? allowReservationOfAllSerialPorts)
		{
			Userland.Packaging.Metadata.v2.AppRequirements appRequirements = ApplicationManifestCreator.GetAppRequirementsV2FromProject();
			appRequirements.Software.MsvcVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.MsVc;
			appRequirements.Software.X3ImageVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.X3ImageVersion;
			appRequirements.Software.WebView2RuntimeVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.WebView2VersionString;
			appRequirements.Software.OS3Version = projectEnvironmentRequirements.ExternalSoftwareConfig.Os3Version;
			appRequirements.Software.DotnetRuntimeVersion = projectEnvironmentRequirements.ExternalSoftwareConfig.SelfContainedDotNetFrameworkMinimalVersion;
			foreach (Userland.Packaging.Metadata.OperatingSystemRequirement item in projectEnvironmentRequirements.ExternalSoftwareConfig.OperatingSystemRequirements)
			{
				appRequirements.Software.OperatingSystems.Add(new Userland.Packaging.Metadata.OperatingSystemRequirement
				{
					System = item.System,
					Version = item.Version
				});
			}
			ApplicationManifestCreator.SetupAppRequirements(appRequirements.Hardware, appRequirements.Network, appRequirements.Time, projectEnvironmentRequirements, systemRequirements, runtimeRequirementsCollection, allowReservationOfAllSerialPorts);
			appRequirements.Software.Certificates = ApplicationManifestCreatorHelpers.CreateCertificateSettingsForOpcUAProtocol(runtimeRequirementsCollection);
			return appRequirements;
		}
	}

	internal sealed class ApplicationManifestV1Builder : ApplicationManifestBuilderBase
	{
		public ApplicationManifestV1Builder(ILazy<IRuntimeRequirementsService> runtimeRequirementsService, ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService, ILazy<ISerialPortReservationService> serialPortReservationService)
			: base(runtimeRequirementsService, projectRuntimeRequirementsService, serialPortReservationService)
		{
		}

		/// <summary>
		/// V2018_08 is the version paired with ManifestV1 output.
		/// </summary>
		public override ApplicationManifestVersion ApplicationManifestVersion => ApplicationManifestVersion.V2018_08;

		public override ManifestBase CreateApplicationManifest(Guid projectUid, string projectName, string startupFileName, ISystemRequirements systemRequirements)
		{
			// The three service queries run in argument order, left to right, before the
			// requirements are built.
			Userland.Packaging.Metadata.v1.AppRequirements requirements = CreateAppRequirementsV1(systemRequirements, GetProjectRuntimeRequirements(), GetRuntimeRequirementsElements(), GetAllSerialPortsNeededReservationFlag());
			return new Userland.Packaging.Metadata.v1.ManifestV1
			{
				Uid = projectUid,
				Executable = startupFileName,
				Name = projectName,
				AutoStart = true,
				Requirements = requirements
			};
		}
	}

	internal sealed class ApplicationManifestV2Builder : ApplicationManifestBuilderBase
	{
		public ApplicationManifestV2Builder(ILazy<IRuntimeRequirementsService> runtimeRequirementsService, ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService, ILazy<ISerialPortReservationService> serialPortReservationService)
			: base(runtimeRequirementsService, projectRuntimeRequirementsService, serialPortReservationService)
		{
		}

		/// <summary>
		/// V2022_05 is the version the resolver returns when an active OPC DA controller is
		/// configured.
		/// </summary>
		public override ApplicationManifestVersion ApplicationManifestVersion => ApplicationManifestVersion.V2022_05;

		public override ManifestBase CreateApplicationManifest(Guid projectUid, string projectName, string startupFileName, ISystemRequirements systemRequirements)
		{
			// Same flow as the V1 builder, differing only in the requirement and manifest types.
			Userland.Packaging.Metadata.v2.AppRequirements requirements = CreateAppRequirementsV2(systemRequirements, GetProjectRuntimeRequirements(), GetRuntimeRequirementsElements(), GetAllSerialPortsNeededReservationFlag());
			return new Userland.Packaging.Metadata.v2.ManifestV2
			{
				Uid = projectUid,
				Executable = startupFileName,
				Name = projectName,
				AutoStart = true,
				Requirements = requirements
			};
		}
	}
}
