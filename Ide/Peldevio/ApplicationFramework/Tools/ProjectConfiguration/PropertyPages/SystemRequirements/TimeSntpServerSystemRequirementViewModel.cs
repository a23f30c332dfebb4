/*
 * View model for an SNTP server requirement that takes its setting from the caller and puts the
 * stored Value into descriptive text.
 */
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// 時間與日期變更時啟用讀取SNTP伺服器設定值
    /// </summary>
    sealed class TimeSntpServerSystemRequirementViewModel : SystemRequirementsViewModel
    {
        public TimeSntpServerSystemRequirementViewModel(SystemSetting setting) : base(setting)
        {
        }

        public override string RequirementText
        {
            get
            {
                // A null or empty Value shows the no-input message instead of formatting a blank
                // server name.
                if (string.IsNullOrEmpty(Value))
                {
                    return TextsIde.NoRequirementInput;
                }

                return string.Format(TextsIde.SystemRequirement_SntpServer_Text, Value);
            }
        }
    }
}
