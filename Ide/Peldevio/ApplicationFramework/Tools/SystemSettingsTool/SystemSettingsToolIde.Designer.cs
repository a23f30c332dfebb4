using Core.Api.DI;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.SystemSettingsTool
{
    [PeldevioTool]
    public class SystemSettingsToolIde : ToolBaseIde
    {
        public SystemSettingsToolIde()
        {
            Name = Common.Interface.LoggingConstants.SystemSettingsService;
        }

        protected override void Init()
        {
            base.Init();
            GetService<IActionService>().AddActionTypeFromTool(typeof(ISystemSettingsService));
        }
    }
}
