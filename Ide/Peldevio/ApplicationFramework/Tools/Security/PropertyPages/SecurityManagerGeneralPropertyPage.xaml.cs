/*
 * Shows and edits the general settings of an ISecurityManager on a property sheet page. Show keeps
 * the manager it is given and copies its automatic-logout and login-attempt-limit settings into
 * the controls. Apply writes the control values back, so Show must run first. The two
 * access-denied properties skip that cycle and read and write the manager directly.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.PropertyPages
{
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Interfaces;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SecurityManagerGeneralPropertyPage : PropertyPage
    {
        /// <summary>
        /// Set only in Show, and every other member reads it, so none of them may run before Show.
        /// </summary>
        private ISecurityManager m_SecurityManager;

        // Methods
        public SecurityManagerGeneralPropertyPage()
        {
            this.InitializeComponent();
            // Makes the page its own data context, so any bindings in its markup resolve against
            // its properties, such as ActionOnAccessDenied.
            base.DataContext = this;
            base.HelpId = "2162054eea036e1b";
        }

        public override void Apply()
        {
            base.Apply();
            // The minutes value is saved even when automatic logout is unchecked; unchecking only
            // disables the field.
            this.m_SecurityManager.AutomaticLogoutMinutes = this.NumericUpDownMinutes.Value;
            this.m_SecurityManager.AutomaticLogoutEnabled = (bool)this.LogoutUsersCheckBox.IsChecked;
            this.m_SecurityManager.LoginAttemptLimitEnabled = (bool)this.LoginAttemptLimitCheckBox.IsChecked;
        }

        /// <summary>
        /// Together with the Unchecked handler and Show, this keeps the minutes field usable only
        /// while automatic logout is checked.
        /// </summary>
        private void LogoutUsersCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.NumericUpDownMinutes.IsEnabled = true;
        }

        private void LogoutUsersCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.NumericUpDownMinutes.IsEnabled = false;
        }

        public override void Show(object propertyObject)
        {
            base.Show(propertyObject);
            this.m_SecurityManager = propertyObject as ISecurityManager;
            this.LogoutUsersCheckBox.IsChecked = new bool?(this.m_SecurityManager.AutomaticLogoutEnabled);
            this.NumericUpDownMinutes.Value = this.m_SecurityManager.AutomaticLogoutMinutes;
            this.NumericUpDownMinutes.IsEnabled = this.m_SecurityManager.AutomaticLogoutEnabled;
            this.LoginAttemptLimitCheckBox.IsChecked = new bool?(this.m_SecurityManager.LoginAttemptLimitEnabled);
        }
        /// <summary>
        /// Unlike the checkbox settings, a change here reaches the manager at once rather than
        /// waiting for Apply.
        /// </summary>
        public AccessDeniedActions ActionOnAccessDenied
        {
            get
            {
                return this.m_SecurityManager.ActionOnAccessDenied;
            }
            set
            {
                this.m_SecurityManager.ActionOnAccessDenied = value;
            }
        }
        public VisibilityModes VisibilityOnAccessDenied
        {
            get
            {
                return this.m_SecurityManager.VisibilityOnAccessDenied;
            }
            set
            {
                this.m_SecurityManager.VisibilityOnAccessDenied = value;
            }
        }
    }
}
