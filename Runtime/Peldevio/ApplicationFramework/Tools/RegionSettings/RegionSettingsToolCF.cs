/*
 * Defines the region-settings tool for the Compact Framework. The constructor sets the tool's
 * Name, and RegisterServices adds nothing beyond what the base class registers.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.RegionSettings
{
    /// <summary>
    /// RegionSettings工具
    /// </summary>
    public class RegionSettingsToolCF : ToolBase
    {
        /// <summary>
        /// 初始化RegionSettings工具
        /// </summary>
        public RegionSettingsToolCF()
        {
            Name = "RegionSettingsToolCF";
        }

        /// <summary>
        /// 註冊服務
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
        }
    }
}
