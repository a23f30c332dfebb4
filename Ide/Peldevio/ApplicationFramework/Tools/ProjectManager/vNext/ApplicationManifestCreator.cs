/*
 * Builds the application manifest for a project by combining three inputs: the project's
 * environment requirements, the user's system requirements, and the runtime requirements gathered
 * from every registered provider. Create collects the provider results once and fills a default
 * manifest. It first builds an AppRequirements tree whose nested objects are already set, then
 * copies values into that tree. Serial port, certificate, port and reverse proxy settings are
 * worked out by ApplicationManifestCreatorHelpers from those combined inputs. The serial port
 * reservation service decides only the ReserveAll flag.
 */
using Core.Api.RuntimeRequirement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Core.Api.Utilities;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Icon = Userland.Packaging.Metadata.Icon;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext;

internal class ApplicationManifestCreator
{
    /// <summary>
    /// The services are held as lazy wrappers and are read through Value only while Create runs,
    /// not at construction.
    /// </summary>
    private readonly ILazy<IRuntimeRequirementsService> runtimeRequirementsService;
    private readonly ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService;
    private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;
    private readonly ILazy<ISerialPortReservationService> serialPortReservationService;

    public ApplicationManifestCreator(ILazy<IRuntimeRequirementsService> runtimeRequirementsService,
        ILazy<IProjectRuntimeRequirementsService> projectRuntimeRequirementsService,
        ILazy<IFeatureSecurityServiceIde> featureSecurityService,
        ILazy<ISerialPortReservationService> serialPortReservationService)
    {
        // The asserts check the lazy wrappers, not the services inside them, so a service that
        // cannot be resolved surfaces only on first use in Create.
        Assert.IsNotNull(runtimeRequirementsService, "The runtime requirements service must not be null.");
        this.runtimeRequirementsService = runtimeRequirementsService;
        Assert.IsNotNull(featureSecurityService, "The feature security service must not be null.");
        this.featureSecurityService = featureSecurityService;
        Assert.IsNotNull(projectRuntimeRequirementsService, "The project runtime requirements service must not be null.");
        this.projectRuntimeRequirementsService = projectRuntimeRequirementsService;
        Assert.IsNotNull(serialPortReservationService, "The serial port reservation service must not be null.");
        this.serialPortReservationService = serialPortReservationService;
    }

    /// <summary>
    /// Every manifest made here has AutoStart set to true and no icon. Only uid, name, executable
    /// and the requirements come from the caller or the services.
    /// </summary>
    public Manifest Create(
        Guid uid, string name, string executable, ISystemRequirements systemRequirements)
    {
        Assert.IsNotNull(systemRequirements, "The system requirements must not be null.");
        var runtimeRequirementsProviders = runtimeRequirementsService.Value.RuntimeRequirementsProviders;
        // ToArray runs each provider's GetRuntimeRequirements exactly once. The helpers called
        // later may then enumerate allRequirements several times without querying the providers
        // again.
        var allRequirements = runtimeRequirementsProviders.Select(provider => provider.GetRuntimeRequirements()).ToArray();

        return new Manifest
        {
            Uid = uid,
            Executable = executable,
            Name = name,
            AutoStart = true,
            Icon = null,
            Requirements = CreateAppRequirements(systemRequirements, projectRuntimeRequirementsService.Value.GetProjectEnvironmentRequirements(), allRequirements)
        };
    }

    /// <summary>
    /// Pre-creates every nested object and an empty OperatingSystems list, so
    /// AddEnvironmentRequirements can assign deep paths such as
    /// Hardware.PowerSaving.Display.Enabled without null checks.
    /// </summary>
    private static AppRequirements CreateDefaultAppRequirements()
    {
        var appRequirements = new AppRequirements
        {
            Time = new TimeRequirements
            {
                Synchronization = new TimeSynchronizationRequirements(),
            },
            Network = new NetworkRequirements(),
            Hardware = new HardwareRequirements
            {
                Display = new DisplayRequirements(),
                PowerSaving = new PowerSavingRequirements
                {
                    Display = new PowerSavingDisplayRequirements()
                },
                SerialPorts = new SerialPortRequirements()
            },
            Software = new SoftwareRequirements()
            {
                OperatingSystems = new List<OperatingSystemRequirement>(),
            }
        };

        return appRequirements;
    }

    /// <summary>
    /// The default tree must exist before AddEnvironmentRequirements runs, because that method
    /// writes into its nested objects and never creates them.
    /// </summary>
    private AppRequirements CreateAppRequirements(
        ISystemRequirements systemRequirements,
        ProjectEnvironmentRequirements environmentRequirements,
        IReadOnlyCollection<RuntimeRequirements> allRequirements)
    {
        var appRequirements = CreateDefaultAppRequirements();
        AddEnvironmentRequirements(appRequirements, environmentRequirements, systemRequirements, allRequirements);

        return appRequirements;
    }

    private void AddEnvironmentRequirements(AppRequirements appRequirements, ProjectEnvironmentRequirements environmentRequirements, ISystemRequirements systemRequirements, IReadOnlyCollection<RuntimeRequirements> allRequirements)
    {
        // CPU architecture, brand, display and SD card values come from the project's runtime
        // environment requirements. The software versions come from its general requirements.
        appRequirements.Hardware.CpuArchitecture = environmentRequirements.RuntimeEnvironmentRequirements.CpuArchitecture;
        // Each operating system entry is copied into a new OperatingSystemRequirement and appended
        // to the list created in the defaults. If the project lists none, the list stays empty
        // rather than null.
        foreach (var operatingSystemRequirements in environmentRequirements.GeneralRequirements.OperatingSystems)
        {
            appRequirements.Software.OperatingSystems.Add(new OperatingSystemRequirement
            {
                System = operatingSystemRequirements.System,
                Version = operatingSystemRequirements.Version
            });
        }
        appRequirements.Software.DotnetRuntimeVersion = environmentRequirements.GeneralRequirements.DotnetRuntimeVersion;
        appRequirements.Software.OS3Version = environmentRequirements.GeneralRequirements.OS3Version;
        appRequirements.Software.MsvcVersion = environmentRequirements.GeneralRequirements.MsvcVersion;
        appRequirements.Software.X3ImageVersion = environmentRequirements.GeneralRequirements.X3ImageVersion;
        appRequirements.Software.WebView2RuntimeVersion = environmentRequirements.GeneralRequirements.WebView2RuntimeVersion;
        appRequirements.Hardware.BrandId = environmentRequirements.RuntimeEnvironmentRequirements.BrandId;
        appRequirements.Hardware.Display.Rotation = environmentRequirements.RuntimeEnvironmentRequirements.DisplayRotation;
        appRequirements.Hardware.Display.Resolution = environmentRequirements.RuntimeEnvironmentRequirements.DisplayResolution;
        appRequirements.Hardware.SdCard = environmentRequirements.RuntimeEnvironmentRequirements.SdCard;

        // Power saving, serial port types, network interfaces and SNTP settings come from the
        // user's system requirements, not from the project environment.
        appRequirements.Hardware.PowerSaving.Display.Enabled = systemRequirements.PowerSavingDisplay;
        appRequirements.Hardware.PowerSaving.Display.TimeoutSeconds = systemRequirements.PowerSavingDisplayTimeout;
        // Port types are derived from both the system requirements and all collected runtime
        // requirements.
        appRequirements.Hardware.SerialPorts.PortTypes = ApplicationManifestCreatorHelpers.GetSerialPortTypes(systemRequirements, allRequirements);

        var serialPortRequirements = appRequirements.Hardware.SerialPorts;
        // Holds either true or null, never false. When no full reservation is needed, ReserveAll
        // is left unset instead of being written as false.
        serialPortRequirements.ReserveAll = serialPortReservationService.Value.RequiresAllSerialPortsReservation() ? true : null;

        var networkRequirements = appRequirements.Network;
        // If NetworkInterfaceRequirements is null, Interfaces becomes null. Otherwise each key is
        // kept and each value is converted by the helper.
        networkRequirements.Interfaces = systemRequirements.NetworkInterfaceRequirements?.ToDictionary(
            kvp => kvp.Key,
            kvp => ApplicationManifestCreatorHelpers.CreateNetworkInterfaceRequirements(kvp.Value));

        appRequirements.Software.Certificates = ApplicationManifestCreatorHelpers.GetCertificates(allRequirements);

        appRequirements.Time.Synchronization.Enabled = systemRequirements.SntpTimeSynchronization;
        appRequirements.Time.Synchronization.Server = systemRequirements.SntpTimeServer;
        appRequirements.Time.Synchronization.UpdateInterval = systemRequirements.SntpTimeUpdateInterval;

        // Ports combine system requirements with runtime requirements, while the reverse proxy
        // settings depend only on the runtime requirements.
        appRequirements.Network.Ports = ApplicationManifestCreatorHelpers.CreatePortsRequirements(systemRequirements, allRequirements);
        appRequirements.Network.ReverseProxy = ApplicationManifestCreatorHelpers.GetReverseProxyRequirements(allRequirements);
    }
}
