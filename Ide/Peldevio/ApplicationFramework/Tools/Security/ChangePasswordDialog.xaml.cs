/*
 * Dialog that collects an old password, a new password and its retyped copy for a user name fixed
 * at construction. It exposes them as read-only properties for its owner to check and does no
 * validation itself. The dialog is its own data context. Pressing Enter in a password box moves
 * focus to the next control instead of submitting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Interface logic for ChangePasswordDialog.xaml
    /// </summary>
    public partial class ChangePasswordDialog : MultiLanguageAwareSystemDialog
    {
        private string userName;

        #region Constructors ...
        public ChangePasswordDialog(string userName)
        {
            // The private setter means the name is set only here and stays fixed for the dialog's
            // lifetime.
            UserName = userName;
            this.InitializeComponent();
            this.ApplyResourcesOnWindow();
            this.DataContext = this;
        }
        #endregion

        #region Public Interface ...

        public override void OnApplyTemplate()
        {
            // The OK button belongs to the dialog's control template, so it has to be looked up
            // there; if the template has no such button, the default-button setting is skipped.
            System.Windows.Controls.Button okButton = Template.FindName("m_OkButton", this) as System.Windows.Controls.Button;

            if (okButton != null)
            {
                okButton.IsDefault = true;
            }

            // Focus starts in the old-password box whenever the template is applied.
            m_OldPasswordBox.Focus();

            base.OnApplyTemplate();
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            private set
            {
                userName = value;
            }
        }

        public string OldPassword
        {
            get
            {
                return m_OldPasswordBox.Password;
            }
        }

        public string NewPassword
        {
            get
            {
                return m_NewPasswordBox.Password;
            }
        }

        public string RetypedNewPassword
        {
            get
            {
                return m_RetypedNewPasswordBox.Password;
            }
        }

        #endregion

        #region Other Event Handlers ...

        /// <summary>
        /// On Enter, focus moves to the next control in tab order and the key is marked handled so
        /// it routes no further; every other key passes through untouched.
        /// </summary>
        private void m_PasswordBox_Engage(object sender, KeyEventArgs e)
        {
            Key keyPressed = e.Key;
            switch (keyPressed)
            {
                case Key.Enter:
                    {
                        var uiElement = sender as UIElement;
                        uiElement?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                    }
                    break;
            }
        }


        #endregion
    }
}
