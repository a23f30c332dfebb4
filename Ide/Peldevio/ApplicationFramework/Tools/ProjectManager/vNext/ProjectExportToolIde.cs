/*
 * Adds a project export tool to the IDE that registers VNextExport as the IProjectExporter and a
 * ProjectExportSettingsService for export settings.
 */
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Report;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    [PeldevioTool]
    public sealed class ProjectExportToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            // Base registrations run first, before this tool adds its own two services.
            base.RegisterServices();

            RegisterService<IProjectExporter>(new VNextExport());
            RegisterService<IProjectExportSettingsService>(new ProjectExportSettingsService());
        }
    }
}
