/*
 * Turns a project's system requirements into an application manifest and fills the requirement
 * objects that go into it. Two builders, one per manifest format, are created once from the same
 * lazy services, and Create picks one by version, defaulting to V2022_05. The static Get methods
 * return v1 or v2 requirement trees whose nested objects are already allocated.
 * SetupAppRequirements then writes hardware, time and network values into those objects from the
 * project's environment constraints and system settings, using ApplicationManifestCreatorHelpers
 * for proxies, ports, serial port types and network interfaces. WrongFileExtensionException
 * carries a file name with the extension that was found.
 */
using Userland.Packaging.Metadata;
using Core.Api.RuntimeRequirement;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Core.Api.Feature;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Holds the file name and the extension actually found; the constructor chains to the
    /// parameterless ApplicationException, so the message stays the default one.
    /// </summary>
    internal class WrongFileExtensionException : ApplicationException
    {
        public WrongFileExtensionException(string fileName, string foundExtension)
        {
            this.FileName = fileName;
            this.FoundExtension = foundExtension;
        }

        public string FileName { get; }

        public string FoundExtension { get; }
    }

    /// <summary>
    /// Each builder is created once in the constructor and reused by every Create call, so the
    /// builders are shared by all manifests this instance produces.
    /// </summary>
    internal class ApplicationManifestCreator
    {
        private readonly IApplicationManifestBuilder manifestBuilder;
        private readonly IApplicationManifestBuilder manifestBuilderV2;

        /// <summary>
        /// All four lazy services are asserted non-null first, so a missing dependency fails here
        /// rather than later inside a builder.
        /// </summary>
        public ApplicationManifestCreator(ILazy<IRuntimeRequirementsService> runtimeRequirementsService, ILazy<IProjectRuntimeRequirementsService> projectRuntimeReqService, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde, ILazy<ISerialPortReservationService> serialPortReservationService)
        {
            Assert.IsNotNull(runtimeRequirementsService, nameof(runtimeRequirementsService));
            Assert.IsNotNull(serialPortReservationService, nameof(serialPortReservationService));
            Assert.IsNotNull(featureSecurityServiceIde, nameof(featureSecurityServiceIde));
            Assert.IsNotNull(projectRuntimeReqService, nameof(projectRuntimeReqService));
            // Both builders get the same three service instances, so V2018_08 and V2022_05
            // manifests are built from identical runtime and serial port data.
            this.manifestBuilder = new ApplicationManifestV1Builder(runtimeRequirementsService, projectRuntimeReqService, serialPortReservationService);
            this.manifestBuilderV2 = new ApplicationManifestV2Builder(runtimeRequirementsService, projectRuntimeReqService, serialPortReservationService);
        }

        /// <summary>
        /// Shortcut that always produces the V2022_05 format.
        /// </summary>
        public ManifestBase Create(Guid applicationId, string applicationName, string applicationVersion, ISystemRequirements systemRequirements)
        {
            return Create(ApplicationManifestVersion.V2022_05, applicationId, applicationName, applicationVersion, systemRequirements);
        }

        public ManifestBase Create(ApplicationManifestVersion manifestVersion, Guid applicationId, string applicationName, string applicationVersion, ISystemRequirements systemRequirements)
        {
            Assert.IsNotNull(systemRequirements, nameof(systemRequirements));
            // Any other enum value, such as an integer cast to ApplicationManifestVersion, throws
            // ArgumentOutOfRangeException before a builder is called.
            IApplicationManifestBuilder builder = manifestVersion switch
            {
                ApplicationManifestVersion.V2018_08 => manifestBuilder,
                ApplicationManifestVersion.V2022_05 => manifestBuilderV2,
                _ => throw new ArgumentOutOfRangeException(nameof(manifestVersion), manifestVersion, null)
            };
            return builder.CreateApplicationManifest(applicationId, applicationName, applicationVersion, systemRequirements);
        }

        /// <summary>
        /// Builds an empty v1 tree in which every nested object that SetupAppRequirements writes
        /// into is already allocated; without these, assigning hardware.Display.Rotation or
        /// time.Synchronization.Enabled would throw NullReferenceException.
        /// </summary>
        internal static Userland.Packaging.Metadata.v1.AppRequirements GetAppRequirementsFromProject()
        {
            var appReq = new Userland.Packaging.Metadata.v1.AppRequirements();
            appReq.Time = new TimeRequirements();
            appReq.Time.Synchronization = new TimeSynchronizationRequirements();
            appReq.Network = new NetworkRequirements();

            appReq.Hardware = new HardwareRequirements();
            appReq.Hardware.Display = new DisplayRequirements();
            appReq.Hardware.PowerSaving = new PowerSavingRequirements();
            appReq.Hardware.PowerSaving.Display = new PowerSavingDisplayRequirements();
            appReq.Hardware.SerialPorts = new SerialPortRequirements();

            appReq.Software = new Userland.Packaging.Metadata.v1.SoftwareRequirements();
            appReq.Software.OperatingSystems = new List<OperatingSystemRequirement>();

            return appReq;
        }

        /// <summary>
        /// Same allocation as the v1 version for the v2 types, but it also sets OS3Version so that
        /// property is not null.
        /// </summary>
        internal static Userland.Packaging.Metadata.v2.AppRequirements GetAppRequirementsV2FromProject()
        {
            var appReq = new Userland.Packaging.Metadata.v2.AppRequirements();
            appReq.Time = new TimeRequirements();
            appReq.Time.Synchronization = new TimeSynchronizationRequirements();
            appReq.Network = new NetworkRequirements();

            appReq.Hardware = new HardwareRequirements();
            appReq.Hardware.Display = new DisplayRequirements();
            appReq.Hardware.PowerSaving = new PowerSavingRequirements();
            appReq.Hardware.PowerSaving.Display = new PowerSavingDisplayRequirements();
            appReq.Hardware.SerialPorts = new SerialPortRequirements();

            appReq.Software = new Userland.Packaging.Metadata.v2.SoftwareRequirements();
            appReq.Software.OperatingSystems = new List<OperatingSystemRequirement>();
            appReq.Software.OS3Version = String.Empty;
            return appReq;
        }

        /// <summary>
        /// Expects hardware.Display, hardware.PowerSaving.Display, hardware.SerialPorts and
        /// time.Synchronization to be non-null, as the Get methods return them;
        /// setup.HardwareEnvironmentConstraints and systemReq are dereferenced without checks. The
        /// same method fills both v1 and v2 trees because it only takes the shared requirement
        /// types.
        /// </summary>
        internal static void SetupAppRequirements(HardwareRequirements hardware, NetworkRequirements network, TimeRequirements time, ProjectEnvironmentRequirements setup, ISystemRequirements systemReq, IReadOnlyCollection<RuntimeRequirements> runtimeRequirements, bool? reserveAll)
        {
            // set the hardware requirements
            hardware.CpuArchitecture = setup.HardwareEnvironmentConstraints.Architecture;
            hardware.Display.Rotation = setup.HardwareEnvironmentConstraints.DisplayRotation;
            hardware.Display.Resolution = setup.HardwareEnvironmentConstraints.DisplayResolution;
            hardware.SdCard = setup.HardwareEnvironmentConstraints.SdCard;

            hardware.PowerSaving.Display.TimeoutSeconds = systemReq.PowerSavingDisplayTimeout;

            // support for time synchronization
            time.Synchronization.Enabled = systemReq.SntpTimeSynchronization;
            time.Synchronization.Server = systemReq.SntpTimeServer;
            time.Synchronization.UpdateInterval = systemReq.SntpTimeUpdateInterval;

            // reverse proxy settings
            network.ReverseProxy = ApplicationManifestCreatorHelpers.CreateReverseProxySettingsCollection(runtimeRequirements);

            // required ports and serial port reservations
            network.Ports = ApplicationManifestCreatorHelpers.CreateNetworkPortRequirement(systemReq, runtimeRequirements);
            // The nullable flag is copied unchanged, so null stays null instead of becoming false.
            hardware.SerialPorts.ReserveAll = reserveAll;
            hardware.SerialPorts.PortTypes = ApplicationManifestCreatorHelpers.CreateSerialPortTypeCollection(systemReq, runtimeRequirements);

            hardware.BrandId = setup.HardwareEnvironmentConstraints.BrandId;
            hardware.PowerSaving.Display.Enabled = systemReq.PowerSavingDisplay;

            // If NetworkInterfaceRequirements is null, Interfaces is set to null rather than an
            // empty dictionary. Otherwise each entry keeps its key and has its value converted by
            // the helper; a repeated key would make ToDictionary throw.
            network.Interfaces = systemReq.NetworkInterfaceRequirements?.ToDictionary(i => i.Key, i => ApplicationManifestCreatorHelpers.CreateNetworkInterfaceRequirement(i.Value));
        }
    }
}
