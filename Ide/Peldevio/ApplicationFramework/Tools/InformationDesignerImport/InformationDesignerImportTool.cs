/*
 * Registers the import tool with the IDE: Init sets its name before base initialization runs, and
 * RegisterServices creates the import service and the settings service, which gets lazy access to
 * the file settings service.
 */
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    using Core.Api.DI;
    using Interfaces;

    [PeldevioTool]
    public class InformationDesignerImportTool : ToolBaseIde
    {
        protected override void Init()
        {
            Name = "InformationDesignerImport";

            base.Init();
        }

        protected override void RegisterServices()
        {
            RegisterService<IInformationDesignerImportService>((IInformationDesignerImportService)new InformationDesignerImportService());
            RegisterService<IInformationDesignerImportSettingsService>((IInformationDesignerImportSettingsService)new InformationDesignerImportSettingsService(GetServiceLazy<IFileSettingsService>()));
        }
    }
}
