/*
 * Marked with PeldevioTool, this tool sets its name in the constructor and registers a new
 * ExtensionSettingsService as IExtensionSettingsService ahead of the base service registration.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.ExtensionSettings
{
    [PeldevioTool]
    public class ExtensionSettingsTool : ToolBaseIde
    {
        public ExtensionSettingsTool()
        {
            Name = "ExtensionSettingsTool";
        }

        protected override void RegisterServices()
        {
            RegisterService<IExtensionSettingsService>(new ExtensionSettingsService());
            base.RegisterServices();
        }
    }
}
