/*
 * A TCP server port requirement whose Value may be a single port or a range. Its display text and
 * validation errors are derived from that Value. INotifyDataErrorInfo lets bound UI show errors:
 * each change of Value raises ErrorsChanged, and UI then calls GetErrors, which validates again
 * against the port limit.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal sealed class TcpServerPortSystemRequirement : SystemRequirement, INotifyDataErrorInfo
    {
        /// <summary>
        /// The largest valid TCP port number, passed as the upper bound to the validator.
        /// </summary>
        private const int MaxPortNumber = 65535;

        public TcpServerPortSystemRequirement()
            : base(SystemSetting.TcpServerPort)
        {
        }

        public override bool IsIdenticalSetting(SystemRequirement other)
        {
            var otherItem = other as TcpServerPortSystemRequirement;
            if (otherItem == null)
            {
                return false;
            }

            // Compares the raw Value strings, so differently written but equal port entries do not
            // count as identical.
            return otherItem.Value == Value;
        }

        public override string RequirementText
        {
            get
            {
                return BuildRequirementsText();
            }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors
        {
            // Validates again on every read instead of caching a result; a null message means
            // valid.
            get { return ValidateValueText() != null; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Only Value can carry errors, so any other property name reports none.
            if (propertyName != nameof(Value))
            {
                return null;
            }

            string errorMessage = ValidateValueText();
            if (errorMessage == null)
            {
                return null;
            }

            return new[] { errorMessage };
        }

        protected override void OnValueChanged()
        {
            // The handler is copied to a local first, so a subscriber removed between the check
            // and the call cannot cause a null invocation.
            var errorsChanged = ErrorsChanged;
            if (errorsChanged == null)
            {
                return;
            }

            errorsChanged.Invoke(this, new DataErrorsChangedEventArgs(nameof(Value)));
        }

        private string ValidateValueText()
        {
            return PortRangeValidator.Validate(Value, MaxPortNumber);
        }

        private string BuildRequirementsText()
        {
            if (string.IsNullOrEmpty(Value))
            {
                return Resources.Texts.TextsIde.NoRequirementInput;
            }

            // A value containing the range delimiter is shown with the interval wording, for
            // example a start and end port.
            if (Value.Contains(TcpServerPortUtility.RangeDelimiter))
            {
                return string.Format(Resources.Texts.TextsIde.TCPServerPortIntervalRequirementText, Value);
            }

            return string.Format(Resources.Texts.TextsIde.TCPServerPortRequirementText, Value);
        }
    }
}
