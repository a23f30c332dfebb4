/*
 * View model that presents the power-saving display timeout setting both as an enum value and as
 * an entry in a selectable list. The base class holds the raw string Value.
 * PowerSavingDisplayTimeout parses and writes that string as an integer. SelectedTimeout maps
 * between the integer and the DisplayTimeout entries, which are built once from every
 * DisplayTimeoutOption member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    class PowerSavingDisplayTimeoutSystemRequirementViewModel : SystemRequirementsViewModel
    {
        private DisplayTimeout _selectedTimeout;

        public PowerSavingDisplayTimeoutSystemRequirementViewModel() : base(SystemSetting.PowerSavingDisplayTimeout)
        {
        }

        /// <summary>
        /// 顯示逾時時間列表
        /// </summary>
        public IReadOnlyList<DisplayTimeout> AvailableValues { get; } = GetAvailableValues();

        /// <summary>
        /// 省電模式顯示逾時時間
        /// </summary>
        public DisplayTimeoutOption PowerSavingDisplayTimeout
        {
            // A missing or non-numeric Value falls back to Never: "abc" yields Never, while "300"
            // is cast to option 300 even if no member has that value.
            get => int.TryParse(Value, out int value) ? (DisplayTimeoutOption)value : DisplayTimeoutOption.Never;
            set => Value = ((int)value).ToString();
        }

        /// <summary>
        /// 目前選擇的顯示逾時時間
        /// </summary>
        public DisplayTimeout SelectedTimeout
        {
            get
            {
                // Cached lazily: the first read finds the entry whose seconds match the stored
                // timeout; if none matches, the cache stays null and the next read searches again.
                _selectedTimeout ??= AvailableValues.FirstOrDefault(t => t.ValueInSeconds == (int)PowerSavingDisplayTimeout);
                return _selectedTimeout;
            }
            set
            {
                _selectedTimeout = value;
                // Writes through to Value so the stored string follows the selection.
                PowerSavingDisplayTimeout = (DisplayTimeoutOption)value.ValueInSeconds;
            }
        }

        public override bool IsIdenticalSetting(SystemRequirementsViewModel obj)
        {
            return obj is PowerSavingDisplayTimeoutSystemRequirementViewModel model && model.Value == Value;
        }

        /// <summary>
        /// 取得可用的顯示逾時時間列表
        /// </summary>
        private static IReadOnlyList<DisplayTimeout> GetAvailableValues()
        {
            IEnumerable<DisplayTimeoutOption> timeouts = Enum.GetValues(typeof(DisplayTimeoutOption)).Cast<DisplayTimeoutOption>();
            var result = timeouts.Select(DisplayTimeout.FromValue).ToArray();
            return result;
        }

        public override string RequirementText => TextsIde.SystemRequirement_PowerSavingDisplayTimeout_Text;
    }
}
