using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// 系統需求組態面板靜態文字
    /// </summary>
    sealed class SystemRequirementsPropertyPageStaticTextsViewModel
    {
        /// <summary>
        ///  「套用檢查標準」(第1部分文字)
        /// </summary>
        public string ApplicationCriteriaText_Part1 => TextsIde.SystemRequirements_ApplicationCriteriaText_Part1;

        /// <summary>
        /// 「套用檢查標準」(第2部分文字)
        /// </summary>
        public string ApplicationCriteriaText_Part2 => TextsIde.SystemRequirements_ApplicationCriteriaText_Part2;

        /// <summary>
        /// 「套用檢查標準」(第3部分文字)
        /// </summary>
        public string ApplicationCriteriaText_Part3 => TextsIde.SystemRequirements_ApplicationCriteriaText_Part3;

        /// <summary>
        /// 資訊圖示，提示系統需求會依建立專案涉及的功能檢查。
        /// </summary>
        public string InformationIconText => TextsIde.SystemRequirementsInformationIconText;
    }
}
