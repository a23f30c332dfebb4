/*
 * Tool that calls the base registration first and then registers a new SystemSettingsServiceCF as
 * the ISystemSettingsService for the framework to hand out.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.SystemSettingsTool
{
    public class SystemSettingsToolCF : ToolBase
    {
        public SystemSettingsToolCF()
        {
            this.Name = "SystemSettingsToolCF";
        }
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<ISystemSettingsService>(new SystemSettingsServiceCF());
        }
    }
}
