using System;
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build.TargetManager
{
    /// <summary>
    /// Keeps the target service on the target platform of the open project: when a project is
    /// opened or created, the service's current target is set from the project's platform and
    /// platform version.
    /// </summary>
    [PeldevioTool]
    public sealed class TargetSynchronizerTool : ToolBaseIde
    {
        private IProjectManager projectManager;

        protected override void Run()
        {
            base.Run();

            projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectManager == null)
            {
                return;
            }

            projectManager.ProjectOpened += OnProjectOpened;
            projectManager.ProjectCreated += OnProjectOpened;
        }

        private void OnProjectOpened(object sender, EventArgs e)
        {
            var project = projectManager.Project;
            var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
            if (project == null || targetService == null)
            {
                return;
            }

            targetService.SetCurrentTarget(project.CurrentTargetPlatform, project.CurrentTargetPlatformVersion);
        }
    }
}
