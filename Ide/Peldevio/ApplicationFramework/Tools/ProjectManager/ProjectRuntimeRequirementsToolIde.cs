/*
 * Reports what a machine needs to run the exported project, and registers itself as the runtime
 * requirements service. Each request builds a fresh requirements object and fills the hardware
 * constraints, then the software constraints. The software part depends on the self-contained
 * choice held by the export settings service, so the result follows whatever settings were last
 * applied there.
 */
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    [PeldevioTool]
    internal sealed partial class ProjectRuntimeRequirementsToolIde : ToolBaseIde, IProjectRuntimeRequirementsService
    {
        private readonly ILazy<ITargetService> _targetService;
        private readonly ILazy<IProjectExportSettingsService> _projectExportSettingsService;
        private readonly ILazy<IProjectManager> _projectManager;

        /// <summary>
        /// Resolves its dependencies lazily from the service container; the internal overload takes
        /// them directly.
        /// </summary>
        public ProjectRuntimeRequirementsToolIde()
            : this(
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IProjectExportSettingsService>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }
        internal ProjectRuntimeRequirementsToolIde(
            ILazy<ITargetService> targetService,
            ILazy<IProjectExportSettingsService> projectExportSettingsService,
            ILazy<IProjectManager> projectManager)
        {
            Assert.IsNotNull(targetService, $"Parameter {nameof(targetService)} was null.");
            Assert.IsNotNull(projectExportSettingsService, $"Parameter {nameof(projectExportSettingsService)} was null.");

            _targetService = targetService;
            _projectExportSettingsService = projectExportSettingsService;
            _projectManager = projectManager;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService<IProjectRuntimeRequirementsService>(this);
        }

        /// <summary>
        /// A new object is built on every call, so results from earlier calls are not updated when
        /// the export settings change.
        /// </summary>
        ProjectEnvironmentRequirements IProjectRuntimeRequirementsService.GetProjectEnvironmentRequirements()
        {
            var requirements = new ProjectEnvironmentRequirements();

            SetHardwareConstraints(requirements);
            SetSoftwareConstraints(requirements);

            return requirements;
        }

        private void SetSoftwareConstraints(ProjectEnvironmentRequirements requirements)
        {
            // A self-contained publish bundles the .NET runtime, so no minimal runtime version is
            // required and the value is null. Otherwise the value is a fixed prefix followed by
            // the required runtime version.
            requirements.ExternalSoftwareConfig.SelfContainedDotNetFrameworkMinimalVersion =
                _projectExportSettingsService.Value.PublishSelfContained
                    ? null
                    : "<runtime prefix>" + DotNetSdkConfig.RequiredNetRuntimeVersion;
        }
    }

    /// <summary>
    /// Both parts start as new objects, so the setters can fill them without null checks.
    /// </summary>
    internal sealed class ProjectEnvironmentRequirements
    {
        public HardwareEnvironmentRequirements HardwareEnvironmentConstraints { get; set; } = new HardwareEnvironmentRequirements();
        public SoftwareEnvironmentRequirements ExternalSoftwareConfig { get; set; } = new SoftwareEnvironmentRequirements();
    }
}
