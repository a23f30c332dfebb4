/*
 * Registers a metadata service for the controller manager and keeps its InitialPath tied to the
 * project: after the service is registered, the tool subscribes to the project manager's
 * TargetInfoSet event, and each time that event fires it copies the current target's ProjectPath
 * into the service.
 */
using System;
using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// Tool for metadata for one ControllerManager
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(ProjectManager.ProjectManager))]
    public class ControllerMetaDataTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Kept in a field so that OnTargetInfoSet updates the same instance that other tools
            // obtain through the service registry.
            controllerMetaDataService = new ControllerMetaDataService();
            RegisterService<IControllerMetaDataService>(controllerMetaDataService);
            InjectProjectPathIntoControllerMetaDataService();
        }

        private IProjectManager  projectManager;

        private void InjectProjectPathIntoControllerMetaDataService()
        {
            projectManager = GetService<IProjectManager>();
            projectManager.TargetInfoSet += OnTargetInfoSet;
        }

        private void OnTargetInfoSet(object sender, EventArgs e)
        {
            ITargetService targetService = GetService<ITargetService>();
            // Overwrites any earlier value on every TargetInfoSet event, so the path always
            // follows the latest target info.
            controllerMetaDataService.InitialPath = targetService.CurrentTargetInfo.ProjectPath;
        }

        private ControllerMetaDataService controllerMetaDataService;

    }
}
