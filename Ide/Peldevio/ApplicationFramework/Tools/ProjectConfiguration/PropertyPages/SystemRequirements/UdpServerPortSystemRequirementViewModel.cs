/*
 * View model for the UDP server port requirement. Two instances count as the same setting when
 * both are this type and hold equal Value strings. The descriptive text depends on whether Value
 * is empty, a range or a single port.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// 讀取 UDP 伺服器埠號
    /// </summary>
    sealed class UdpServerPortSystemRequirementViewModel : SystemRequirementsViewModel
    {
        public UdpServerPortSystemRequirementViewModel() : base(SystemSetting.UdpServerPort)
        {
        }

        public override bool IsIdenticalSetting(SystemRequirementsViewModel obj)
        {
            return obj is UdpServerPortSystemRequirementViewModel model && model.Value == Value;
        }

        /// <summary>
        /// 產生提示說明文字
        /// </summary>
        public override string RequirementText => GetRequirementText();

        private string GetRequirementText()
        {
            if (string.IsNullOrEmpty(Value))
            {
                return TextsIde.NoRequirementInput;
            }

            // Any tilde marks a range, so "5000~5010" gets the interval message and "5000" gets
            // the single-port one.
            if (Value.Contains("~"))
            {
                return string.Format(TextsIde.UDPServerPortIntervalRequirementText, Value);
            }

            return string.Format(TextsIde.UDPServerPortRequirementText, Value);
        }
    }
}
