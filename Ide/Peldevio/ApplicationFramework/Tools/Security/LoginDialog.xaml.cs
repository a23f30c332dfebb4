/*
 * Login dialog with a user-name combo box and a password box, set up from an ILoginParams object
 * passed to the constructor. Those parameters decide whether the change-password button is
 * visible, carry the success and failure dialog flags, and may give a user name that is filled in
 * once content is rendered. The change-password button opens ChangePasswordDialog for the current
 * name. When that dialog's OK is pressed, this class asks the security service to change the
 * password and then logs in with the new one. On any handled failure it cancels the OK so the
 * child dialog stays open. Services are fetched from ServiceContainerCF on each access.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Keyboard;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;


namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Interface logic for LoginDialog.xaml
    /// </summary>
    public partial class LoginDialog : MultiLanguageAwareSystemDialog
    {
        #region Public Interface ...

        #region Constructors ...

        /// <summary>
        /// Wraps the single flag in a new LoginParams so that both constructors share one setup
        /// path; every other option keeps whatever value LoginParams gives it.
        /// </summary>
        public LoginDialog(bool showLoginSucceededDialog = true) : this(new LoginParams { ShowLoginSucceededDialog = showLoginSucceededDialog })
        {
        }

        public LoginDialog(ILoginParams loginParams)
        {
            this.loginParams = loginParams;
            this.InitializeComponent();
            this.ApplyResourcesOnWindow();
            showLoginSucceededDialog = loginParams.ShowLoginSucceededDialog;
            this.DataContext = this;
            this.showLoginFailedDialog = loginParams.ShowLoginFailedDialog;
            // Hidden rather than Collapsed, so the button keeps its layout space when the option
            // is off.
            m_ChangePasswordButton.Visibility = loginParams.ShowPasswordChangeOption ? Visibility.Visible : Visibility.Hidden;
        }

        #endregion

        #endregion

        #region Overridden CLR Methods ...

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // Without a preset name, the combo box text is left as it is; the name is written only
            // after the window has first rendered.
            string userName = loginParams?.UserName;

            if (userName == null)
            {
                return;
            }
            m_UserNameComboBox.Text = loginParams.UserName;
        }

        #endregion

        #region Event Handler Implementations ...

        private void ChangePassword_Click(object sender, RoutedEventArgs e)
        {
            // Nothing opens when the combo box text is null or empty.
            if (string.IsNullOrEmpty(UserName))
            {
                return;
            }

            var changePasswordDialog = new ChangePasswordDialog(UserName);
            changePasswordDialog.Owner = this;
            // The handler is attached only for the modal ShowDialog call and removed once it
            // returns, so the child dialog keeps no link back to this one.
            changePasswordDialog.OkPressed += ChangePasswordDialog_OkPressed;
            changePasswordDialog.ShowDialog();
            changePasswordDialog.OkPressed -= ChangePasswordDialog_OkPressed;
        }

        protected ISecurityServiceCF SecurityService
        {
            get
            {
                // Resolved from the container on every access; nothing is cached.
                return ServiceContainerCF.GetService<ISecurityServiceCF>();
            }
        }
      
        protected IMessageBoxServiceCF MessageBox
        {
            get
            {
                return ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            }
        }

        private void ShowErrorMessageBox(Exception exception, string title)
        {
            // The Windows Forms enum values are cast to the Peldevio enums, which carries their
            // numeric values across.
            MessageBox.Show(exception.Message, title, (PeldevioMessageBoxButtons)System.Windows.Forms.MessageBoxButtons.OK, (PeldevioMessageBoxIcon)System.Windows.Forms.MessageBoxIcon.Error, (PeldevioDialogResult)System.Windows.Forms.DialogResult.None);
        }

        /// <summary>
        /// Runs while ChangePasswordDialog is still open, and setting e.Cancel keeps it open for
        /// another try. On success a confirmation is shown, then a login with the new password is
        /// attempted, and a failed login also cancels. Only the three exception types listed are
        /// caught; any other exception from the service leaves this handler.
        /// </summary>
        private void ChangePasswordDialog_OkPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ChangePasswordDialog dialog = (ChangePasswordDialog)sender;
            try
            {
                SecurityService.ChangePassword(dialog.UserName, dialog.OldPassword, dialog.NewPassword, dialog.RetypedNewPassword);
                MessageBox.Show(Texts.PasswordChanged.GetTranslation(), Texts.ChangePassword.GetTranslation(), (PeldevioMessageBoxButtons)System.Windows.Forms.MessageBoxButtons.OK, (PeldevioMessageBoxIcon)System.Windows.Forms.MessageBoxIcon.Information, (PeldevioDialogResult)System.Windows.Forms.DialogResult.None);
                // Passes this dialog's success-dialog setting on to the login call.
                if (!SecurityService.LoginUser(dialog.UserName, dialog.NewPassword, ShowLoginSucceededDialog))
                {
                    e.Cancel = true;
                    // PreselectPassword acts on this login dialog's password box, not on the
                    // fields of the change-password dialog.
                    PreselectPassword();
                }
            }
            catch (InvalidConfirmingPasswordException invalidConfirmingPasswordException)
            {
                ShowErrorMessageBox(invalidConfirmingPasswordException, TextsCF.ChangePassword.GetTranslation());
                PreselectPassword();
                e.Cancel = true;
            }
            catch (InvalidUsernameOrPasswordException invalidOldPasswordException)
            {
                ShowErrorMessageBox(invalidOldPasswordException, TextsCF.ChangePassword.GetTranslation());
                e.Cancel = true;
                PreselectPassword();
            }
            catch (PasswordComplexityNotMetException passwordComplexityNotMetException)
            {
                // Complexity failures get their own title, while the other two failures share the
                // change-password title.
                ShowErrorMessageBox(passwordComplexityNotMetException, TextsCF.PasswordComplexityNotMet.GetTranslation());
                PreselectPassword();
                e.Cancel = true;
            }
        }

        private void m_UserNameComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when no list entry is selected, and that disables the button.
            m_ChangePasswordButton.IsEnabled = m_UserNameComboBox.SelectedIndex >= 0;
            PreselectPassword();
        }

        /// <summary>
        /// Selecting the existing text lets new typing replace it; the box then gets focus and
        /// ShowKeyboard is called on this window.
        /// </summary>
        private void PreselectPassword()
        {
            m_PasswordBox.SelectAll();
            m_PasswordBox.Focus();
            this.ShowKeyboard();
        }
        #endregion

        #region Properties ...

        public string UserName
        {
            get
            {
                // Reads the combo box text, so a typed name counts as well as one picked from the
                // list.
                return m_UserNameComboBox.Text;
            }
        }

        public string Password
        {
            get
            {
                return m_PasswordBox.Password;
            }
        }

        #endregion

        #region Fields ...
        private readonly Interfaces.ILoginParams loginParams;

        private readonly bool showLoginSucceededDialog;
        private readonly bool showLoginFailedDialog;

        public bool ShowLoginSucceededDialog
        {
            get { return showLoginSucceededDialog; }
        }

        public bool ShowLoginFailedDialog
        {
            get { return showLoginFailedDialog; }
        }
        #endregion

        #region UserNamesProperty ...
        /// <summary>
        /// Backed by a dependency property so the XAML can bind to it. The getter casts, so the
        /// stored value must be a List&lt;string&gt; or the default null.
        /// </summary>
        public List<string> UserNames
        {
            get { return (List<string>)GetValue(UserNamesProperty); }
            set { SetValue(UserNamesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for UserNames.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty UserNamesProperty =
            DependencyProperty.Register("UserNames", typeof(List<string>), typeof(LoginDialog), new FrameworkPropertyMetadata(null));

        #endregion
    }
}
