/*
 * View model for an update-interval requirement whose setting is supplied by the caller; its text
 * combines the setting name with the stored Value.
 */
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// UpdateIntervalSystemRequirementViewModel
    /// </summary>
    sealed class UpdateIntervalSystemRequirementViewModel : IntegerRequiredSystemSettingViewModel
    {
        public UpdateIntervalSystemRequirementViewModel(SystemSetting setting) : base(setting)
        {
        }

        public override string RequirementText
        {
            get
            {
                // A null or empty Value yields the no-input message; otherwise both the name and
                // the value fill the format string.
                if (string.IsNullOrEmpty(Value))
                {
                    return TextsIde.NoRequirementInput;
                }

                return string.Format(TextsIde.SystemRequirement_UpdateInterval_Text, SettingName, Value);
            }
        }
    }
}
