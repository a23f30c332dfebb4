/*
 * Holds the UDP server port requirement as a text Value that may be a single port or a
 * colon-separated interval, and reports range errors to WPF binding through INotifyDataErrorInfo.
 * Validation is delegated to PortRangeValidator with 65535 as the limit. HasErrors and GetErrors
 * recompute the error from the current Value on each call, and OnValueChanged raises ErrorsChanged
 * for Value so bound controls ask again.
 */
using Peldevio.ApplicationFramework.Resources;
using System;
using System.Collections;
using System.ComponentModel;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal sealed class UdpServerPortSystemRequirement : SystemRequirement, INotifyDataErrorInfo
    {
        #region UdpServerPortSystemRequirement

        const int cMaxPortNum = 65535;

        public UdpServerPortSystemRequirement() : base(SystemSetting.UdpServerPort)
        {
        }

        public override bool IsIdenticalSetting(SystemRequirement other)
        {
            // Unlike the per-interface DHCP check, identity here also requires the same Value
            // text, so two instances with different ports are different settings.
            return (other is UdpServerPortSystemRequirement item) && (item.Value == Value);
        }

        public override string RequirementText => GetRequirementText();


        #endregion UdpServerPortSystemRequirement

        #region INotifyDataErrorInfo

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// A non-null string from the validator means an error; null means valid.
        /// </summary>
        public bool HasErrors => GetErrorString() != null;

        public IEnumerable GetErrors(string propertyName)
        {
            // Errors are reported only for Value; any other name, including null or empty for
            // object-level errors, gets null.
            if (propertyName != nameof(Value))
            {
                return null;
            }

            var errorString = GetErrorString();
            if (errorString == null)
            {
                return null;
            }

            return new string[] { errorString };
        }

        protected override void OnValueChanged()
        {
            if (ErrorsChanged == null)
            {
                return;
            }
            ErrorsChanged(this, new DataErrorsChangedEventArgs(nameof(Value)));
        }

        #endregion INotifyDataErrorInfo

        #region IP/Port 입력 Validation

        private string GetErrorString()
        {
            return PortRangeValidator.Validate(Value, cMaxPortNum);
        }

        #endregion IP/Port 입력 Validation

        #region Dynamic Text

        private string GetRequirementText()
        {
            if (string.IsNullOrEmpty(Value))
            {
                return Texts.TextsIde.NoRequirementInput;
            }

            // A colon marks an interval, so "1000:2000" uses the interval wording and "5000" the
            // single-port wording; Value fills {0} in either case.
            var text = Value.Contains(":") ? Texts.TextsIde.UDPServerPortIntervalRequirementText : Texts.TextsIde.UDPServerPortRequirementText;
            return string.Format(text, Value);
        }

        #endregion Dynamic Text
    }
}
