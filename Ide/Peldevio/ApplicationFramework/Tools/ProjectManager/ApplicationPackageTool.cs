/*
 * Registers the application package service for the IDE as a tool. The public constructor takes
 * lazy handles for the build, runtime requirement, feature security, OPC client, serial port
 * reservation and project manager services from the service container. The internal constructor
 * accepts the same handles directly. When the tool registers its services, it wires these handles
 * into one ApplicationPackageService, which it publishes as IApplicationPackageService.
 */
using Core.Api.RuntimeRequirement;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;

using log4net;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The tool keeps only unresolved service handles, so building it does not construct the
    /// services behind them.
    /// </summary>
    [PeldevioTool]
    public sealed class ApplicationPackageTool : ToolBaseIde
    {
        readonly ILazy<IBuildService> _lazyBuildService;
        readonly ILazy<IRuntimeRequirementsService> _lazyRuntimeRequirementsService;
        readonly ILazy<IProjectRuntimeRequirementsService> _lazyProjectRuntimeRequirementsService;
        readonly ILazy<IFeatureSecurityServiceIde> _lazyFeatureSecurityServiceIde;
        readonly ILazy<IOpcClientServiceIde> _lazyOpcClient;
        readonly ILazy<ISerialPortReservationService> _lazySerialPortReservationService;
        readonly ILazy<IProjectManager> _lazyProjectManager;

        /// <summary>
        /// Gets each dependency from ServiceContainerCF as a lazy handle instead of a resolved
        /// service.
        /// </summary>
        public ApplicationPackageTool()
            : this(
                  ServiceContainerCF.GetServiceLazy<IBuildService>(),
                  ServiceContainerCF.GetServiceLazy<IRuntimeRequirementsService>(),
                  ServiceContainerCF.GetServiceLazy<IProjectRuntimeRequirementsService>(),
                  ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                  ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                  ServiceContainerCF.GetServiceLazy<ISerialPortReservationService>(),
                  ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// Stores the handles without null checks. A null build service or project manager handle
        /// fails later, when ApplicationPackageService is constructed during registration.
        /// </summary>
        internal ApplicationPackageTool(
            ILazy<IBuildService> lazyBuildService,
            ILazy<IRuntimeRequirementsService> lazyRuntimeRequirementsService,
            ILazy<IProjectRuntimeRequirementsService> lazyProjectRuntimeRequirementsService,
            ILazy<IFeatureSecurityServiceIde> lazyFeatureSecurityServiceIde,
            ILazy<IOpcClientServiceIde> lazyOpcClientServiceIde,
            ILazy<ISerialPortReservationService> lazySerialPortReservationService,
            ILazy<IProjectManager> lazyProjectManager)
        {
            _lazyBuildService = lazyBuildService;
            _lazyRuntimeRequirementsService = lazyRuntimeRequirementsService;
            _lazyProjectRuntimeRequirementsService = lazyProjectRuntimeRequirementsService;
            _lazyFeatureSecurityServiceIde = lazyFeatureSecurityServiceIde;
            _lazyOpcClient = lazyOpcClientServiceIde;
            _lazySerialPortReservationService = lazySerialPortReservationService;
            _lazyProjectManager = lazyProjectManager;
        }

        /// <summary>
        /// Creates the package service once per registration and exposes it to other components
        /// through its interface.
        /// </summary>
        protected override void RegisterServices()
        {
            // Runs the base registration before this tool adds its own service.
            base.RegisterServices();

            var lazyBuildService = _lazyBuildService;
            var lazyProjectManager = _lazyProjectManager;
            var lazyRuntimeRequirementsService = _lazyRuntimeRequirementsService;
            var lazyProjectRuntimeRequirementsService = _lazyProjectRuntimeRequirementsService;
            var lazyFeatureSecurityServiceIde = _lazyFeatureSecurityServiceIde;
            var lazyOpcClient = _lazyOpcClient;
            var lazySerialPortReservationService = _lazySerialPortReservationService;
            // The long-path validator is not taken from the container. A new
            // LongFilePathsValidator is created only when the package service first reads its
            // Value.
            var lazyLongFilePathValidator = new LazyWrapper<ILongFilePathsValidator>(() => new LongFilePathsValidator());

            // The public constructor used here builds the manifest creator and version resolver
            // from the lazies it receives.
            var applicationPackageService = new ApplicationPackageService(
                lazyBuildService,
                lazyProjectManager,
                lazyRuntimeRequirementsService,
                lazyProjectRuntimeRequirementsService,
                lazyFeatureSecurityServiceIde,
                lazyOpcClient,
                lazySerialPortReservationService,
                lazyLongFilePathValidator);

            // Every consumer of IApplicationPackageService from this tool shares this one
            // instance.
            RegisterService<IApplicationPackageService>(applicationPackageService);
        }
    }
}
