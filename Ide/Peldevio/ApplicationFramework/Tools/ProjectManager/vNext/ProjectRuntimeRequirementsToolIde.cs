/*
 * Serves the environment a built project needs, exposing itself as
 * IProjectRuntimeRequirementsService. Each request builds a new ProjectEnvironmentRequirements,
 * fills the runtime version from the export settings, then passes it to SetTargetEnvironment.
 * Dependencies are lazy wrappers, so the export settings and target services are resolved only
 * when a request is made.
 */
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    [PeldevioTool]
    internal sealed partial class ProjectRuntimeRequirementsToolIde : ToolBaseIde, IProjectRuntimeRequirementsService
    {
        /// <summary>
        /// Lazy handles let the tool be built before the services it reads are registered.
        /// </summary>
        private readonly ILazy<ITargetService> m_targetService;
        private readonly ILazy<IProjectExportSettingsService> m_projectExportSettingsService;
        private readonly ILazy<IProjectManager> m_projectManager;

        public ProjectRuntimeRequirementsToolIde()
            : this(
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IProjectExportSettingsService>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        /// <summary>
        /// Injection constructor; the target and export settings handles must not be null.
        /// </summary>
        internal ProjectRuntimeRequirementsToolIde(
            ILazy<ITargetService> targetService,
            ILazy<IProjectExportSettingsService> projectExportSettingsService,
            ILazy<IProjectManager> projectManager)
        {
            Assert.IsNotNull(targetService, nameof(targetService) + "が null");
            Assert.IsNotNull(projectExportSettingsService, nameof(projectExportSettingsService) + "が null");

            m_targetService = targetService;
            m_projectExportSettingsService = projectExportSettingsService;
            m_projectManager = projectManager;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The cast picks the interface as the registration key, so callers find this tool
            // through IProjectRuntimeRequirementsService.
            RegisterService((IProjectRuntimeRequirementsService)this);
        }

        /// <summary>
        /// No caching: every call returns a new object, so changed export settings show up on the
        /// next request.
        /// </summary>
        ProjectEnvironmentRequirements IProjectRuntimeRequirementsService.GetProjectEnvironmentRequirements()
        {
            var envRequirements = new ProjectEnvironmentRequirements();

            // 自己完結型Neoランタイムを含むか否かの違い
            SetRuntimeVersion(envRequirements);
            SetTargetEnvironment(envRequirements);

            return envRequirements;
        }

        private void SetRuntimeVersion(ProjectEnvironmentRequirements env)
        {
            // A self-contained publish bundles the runtime, so no version is required and Reactive
            // is null; otherwise it is DotNetConfig.RequiredNetRuntimeVersion.
            env.SoftwardEnv.Reactive = m_projectExportSettingsService.Value.PublishSelfContained ? null : DotNetConfig.RequiredNetRuntimeVersion;
        }
    }
}
