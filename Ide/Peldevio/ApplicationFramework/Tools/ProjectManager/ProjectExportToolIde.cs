/*
 * Adds a project exporter and an export settings service when the tool registers its services,
 * after the base class has registered its own.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    [PeldevioTool]
    public sealed class ProjectExportToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IProjectExporter>(new ProjectExporter());
            RegisterService<IProjectExportSettingsService>(new ProjectExportSettingsService());
        }
    }
}
