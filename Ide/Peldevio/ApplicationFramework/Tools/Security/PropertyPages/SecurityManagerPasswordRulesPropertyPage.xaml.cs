/*
 * Edits the password policy of an ISecurityManager on a property sheet page. Show stores the
 * manager and loads the enforcement flag and four numeric limits into the controls. Apply copies
 * them back, so it relies on Show having run first. The constructor attaches a ValueChanged
 * handler to each numeric control, and each handler pulls an out-of-range entry back to the
 * nearest bound.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.PropertyPages
{
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SecurityManagerPasswordRulesPropertyPage : PropertyPage
    {
        /// <summary>
        /// Null until Show runs, and Apply dereferences it.
        /// </summary>
        private ISecurityManager securityManager;

        // Methods
        public SecurityManagerPasswordRulesPropertyPage()
        {
            this.InitializeComponent();
            base.HelpId = "618896571c2916dd";
            this.MinimumPasswordLengthNumericUpDown.ValueChanged += new RoutedEventHandler(this.MinimumPasswordLengthNumericUpDown_ValueChanged);
            this.PasswordHistoryCountNumericUpDown.ValueChanged += new RoutedEventHandler(this.PasswordHistoryCountNumericUpDown_ValueChanged);
            this.PasswordExpirationDaysNumericUpDown.ValueChanged += new RoutedEventHandler(this.PasswordExpirationDaysNumericUpDown_ValueChanged);
            this.PasswordExpirationWarningDaysNumericUpDown.ValueChanged += new RoutedEventHandler(this.PasswordExpirationWarningDaysNumericUpDown_ValueChanged);
        }

        public override void Apply()
        {
            base.Apply();
            this.securityManager.PasswordExpirationDays = this.PasswordExpirationDaysNumericUpDown.Value;
            this.securityManager.PasswordHistoryCount = this.PasswordHistoryCountNumericUpDown.Value;
            this.securityManager.MinimumPasswordLength = this.MinimumPasswordLengthNumericUpDown.Value;
            // An indeterminate (null) checkbox state is saved as false instead of throwing.
            this.securityManager.EnforcePasswordPolicy = this.EnforcePasswordPolicyCheckBox.IsChecked.GetValueOrDefault();
            this.securityManager.PasswordExpirationWarningDays = this.PasswordExpirationWarningDaysNumericUpDown.Value;
        }

        /// <summary>
        /// Clamps the minimum length to 6 through 42 (0x2a), so an entry of 3 becomes 6, 50 becomes
        /// 42, and 10 is left alone.
        /// </summary>
        private void MinimumPasswordLengthNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (this.MinimumPasswordLengthNumericUpDown.Value < 6)
            {
                // If setting Value raises ValueChanged again, the new value is already in range,
                // so that second pass changes nothing.
                this.MinimumPasswordLengthNumericUpDown.Value = 6;
            }
            else if (this.MinimumPasswordLengthNumericUpDown.Value > 0x2a)
            {
                this.MinimumPasswordLengthNumericUpDown.Value = 0x2a;
            }
        }

        /// <summary>
        /// Clamps the expiration period to 0 through 180 days, so an entry of 200 becomes 180.
        /// </summary>
        private void PasswordExpirationDaysNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (this.PasswordExpirationDaysNumericUpDown.Value < 0)
            {
                this.PasswordExpirationDaysNumericUpDown.Value = 0;
            }
            else if (this.PasswordExpirationDaysNumericUpDown.Value > 180)
            {
                this.PasswordExpirationDaysNumericUpDown.Value = 180;
            }
        }

        /// <summary>
        /// Clamps the warning period to 1 through 41 (0x29) days, so an entry of 0 becomes 1.
        /// </summary>
        private void PasswordExpirationWarningDaysNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (this.PasswordExpirationWarningDaysNumericUpDown.Value < 1)
            {
                this.PasswordExpirationWarningDaysNumericUpDown.Value = 1;
            }
            else if (this.PasswordExpirationWarningDaysNumericUpDown.Value > 0x29)
            {
                this.PasswordExpirationWarningDaysNumericUpDown.Value = 0x29;
            }
        }

        /// <summary>
        /// Clamps the history count to 0 through 29 (0x1d), so an entry of 35 becomes 29.
        /// </summary>
        private void PasswordHistoryCountNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (this.PasswordHistoryCountNumericUpDown.Value < 0)
            {
                this.PasswordHistoryCountNumericUpDown.Value = 0;
            }
            else if (this.PasswordHistoryCountNumericUpDown.Value > 0x1d)
            {
                this.PasswordHistoryCountNumericUpDown.Value = 0x1d;
            }
        }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);
            // The loads below read from this reference directly, so propertyObject must implement
            // ISecurityManager.
            this.securityManager = propertyObject as ISecurityManager;
            this.EnforcePasswordPolicyCheckBox.IsChecked = new bool?(this.securityManager.EnforcePasswordPolicy);
            this.MinimumPasswordLengthNumericUpDown.Value = this.securityManager.MinimumPasswordLength;
            this.PasswordHistoryCountNumericUpDown.Value = this.securityManager.PasswordHistoryCount;
            // Expiration days and warning days are clamped separately, and nothing here ties the
            // warning period to the expiration period.
            this.PasswordExpirationDaysNumericUpDown.Value = this.securityManager.PasswordExpirationDays;
            this.PasswordExpirationWarningDaysNumericUpDown.Value = this.securityManager.PasswordExpirationWarningDays;
        }
    }
}
