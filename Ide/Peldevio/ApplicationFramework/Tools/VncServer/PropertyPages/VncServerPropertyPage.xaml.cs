/*
 * Edits the project's VNC server settings on a property page. The constructor loads the settings
 * into the controls, decrypting the stored passwords, and then enables or disables the controls
 * from the enable checkbox without generating passwords. Clicking the checkbox re-evaluates this:
 * enabling fills any empty password box with a generated password, while disabling clears both
 * boxes. Validate checks both passwords only while the server is enabled and then calls Apply,
 * which writes every control back to the project's VncServerSettings and encrypts the passwords.
 * Each password box's TextChanged handler keeps its strength label current.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

using Core.Api.Service;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CommonPropertyPages;

#endregion

namespace Peldevio.ApplicationFramework.Tools.VncServer.PropertyPages
{
    /// <summary>
    /// Interaction logic for VncServerPropertyPage.xaml
    /// </summary>
    public partial class VncServerPropertyPage : ServerPropertyPage
    {
        private readonly IProjectManager m_ProjectManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="VncServerPropertyPage"/> class.
        /// </summary>
        public VncServerPropertyPage()
            : this(ServiceContainerCF.GetService<IProjectManager>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VncServerPropertyPage"/> class.
        /// </summary>
        /// <param name="projectManager">The project manager.</param>
        public VncServerPropertyPage(IProjectManager projectManager)
        {
            this.m_ProjectManager = projectManager;
            // Must run before InitControls, since it creates the controls that InitControls fills.
            this.InitializeComponent();
            this.InitControls();
            // Passing false means opening the page never invents passwords; if the server is
            // stored as disabled, this also clears the passwords InitControls just loaded.
            this.UpdateControlsEnabled(false);
        }

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void InitControls()
        {
            checkBoxEnableVncServer.IsChecked = this.m_ProjectManager.Project.VncServerSettings.VncServerEnabled;

            // Both boxes get the same length cap, Base64StringMaxLength.
            passwordBoxReadOnly.MaxLength = Base64StringMaxLength;
            passwordBoxFull.MaxLength = Base64StringMaxLength;

            // A blank or whitespace-only stored value shows as an empty box instead of being
            // passed to decryption.
            passwordBoxReadOnly.Text = DecryptPassword(this.m_ProjectManager.Project.VncServerSettings.VncViewOnlyPassword);
            passwordBoxFull.Text = DecryptPassword(this.m_ProjectManager.Project.VncServerSettings.VncFullAccessPassword);

            textBoxVncPort.Text = this.m_ProjectManager.Project.VncServerSettings.VncTcpPort.ToString();

            checkBoxActiveConnectionNotification.IsChecked = this.m_ProjectManager.Project.VncServerSettings.VncActiveConnectionNotification;

            // Sets the strength labels once for the loaded passwords; after that the TextChanged
            // handlers keep them up to date.
            CheckPasswordStrength();
            CheckPasswordFullStrength();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>
        /// A boolean indicating whether this instance is valid or not.
        /// </returns>
        public override bool Validate()
        {
            // Reading Value requires the checkbox to hold true or false, not null.
            if (checkBoxEnableVncServer.IsChecked.Value)
            {
                // Returns on the first failed check, so Apply never runs and the project settings
                // stay as they were.
                if (!this.ValidatePassword(TextsIde.VNCServer_ReadOnlyPasswordLabel, passwordBoxReadOnly.Text, true))
                {
                    return false;
                }

                if (!this.ValidatePassword(TextsIde.VNCServer_FullAccessPasswordLabel, passwordBoxFull.Text, true))
                {
                    return false;
                }
            }

            // Passing validation also commits the page, so the return value means both valid and
            // applied.
            return this.Apply();
        }

        /// <summary>
        /// Applies the settings from the page to the project.
        /// </summary>
        private bool Apply()
        {
            int port;
            this.m_ProjectManager.Project.VncServerSettings.VncServerEnabled = checkBoxEnableVncServer.IsChecked.Value;
            // Text that does not parse as an Int32, for example "59a0", leaves the stored port
            // unchanged; any value that does parse is stored as-is.
            if (Int32.TryParse(textBoxVncPort.Text, out port))
            {
                this.m_ProjectManager.Project.VncServerSettings.VncTcpPort = port;
            }

            // A box left empty because the server was disabled is stored as String.Empty, so a
            // server saved as disabled loses its passwords.
            this.m_ProjectManager.Project.VncServerSettings.VncViewOnlyPassword = EncryptPassword(passwordBoxReadOnly.Text);
            this.m_ProjectManager.Project.VncServerSettings.VncFullAccessPassword = EncryptPassword(passwordBoxFull.Text);

            // A null checkbox state is saved as false.
            this.m_ProjectManager.Project.VncServerSettings.VncActiveConnectionNotification = checkBoxActiveConnectionNotification.IsChecked.GetValueOrDefault();

            return true;
        }

        /// <summary>
        /// Encrypts the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>The encrypted password.</returns>
        private string EncryptPassword(string password)
        {
            // Whitespace-only input counts as no password: "   " is saved as String.Empty and is
            // never encrypted.
            if (!string.IsNullOrWhiteSpace(password))
            {
                // DecryptPassword uses the matching DESEncryption call, so values written here
                // load back into the boxes unchanged.
                return EncryptionLibraryCF.DESEncryption.EncryptToBase64String(password);
            }

            return String.Empty;
        }

        /// <summary>
        /// Decrypts the password.
        /// </summary>
        /// <param name="encrypted">The encrypted.</param>
        /// <returns>The decrypted password.</returns>
        private string DecryptPassword(string encrypted)
        {
            if (!string.IsNullOrWhiteSpace(encrypted))
            {
                return EncryptionLibraryCF.DESEncryption.DecryptBase64String(encrypted);
            }

            return String.Empty;
        }

        /// <summary>
        /// Checks the password strength.
        /// </summary>
        private void CheckPasswordStrength()
        {
            // Rates the current box text with the shared PasswordValidator and shows the display
            // name of the resulting strength.
            labelReadPasswordStrengthValue.Text =
                Peldevio.ApplicationFramework.Tools.Security.PasswordStrengthExtensions.DisplayName(
                    Peldevio.ApplicationFramework.Tools.Security.PasswordValidator.Instance.GetStrength(passwordBoxReadOnly.Text));
        }

        /// <summary>
        /// Checks the full access password strength.
        /// </summary>
        private void CheckPasswordFullStrength()
        {
            labelFullPasswordStrengthValue.Text =
                Peldevio.ApplicationFramework.Tools.Security.PasswordStrengthExtensions.DisplayName(Peldevio.ApplicationFramework.Tools.Security.PasswordValidator.Instance.GetStrength(passwordBoxFull.Text));
        }


        /// <summary>
        /// Enables the controls according to the enable check box.
        /// </summary>
        /// <param name="generateMissingPasswords">if set to <c>true</c> empty passwords are generated.</param>
        private void UpdateControlsEnabled(bool generateMissingPasswords)
        {
            // A null checkbox state counts as disabled.
            bool enabled = checkBoxEnableVncServer.IsChecked.GetValueOrDefault();

            // The port and notification controls follow the checkbox directly; the password boxes
            // need extra handling, which SetPasswordControlsEnabled does.
            checkBoxActiveConnectionNotification.IsEnabled = enabled;
            textBoxVncPort.IsEnabled = enabled;

            this.SetPasswordControlsEnabled(enabled, generateMissingPasswords);
        }

        /// <summary>
        /// Sets the password controls enabled.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        /// <param name="generateMissingPasswords">if set to <c>true</c> empty passwords are generated.</param>
        private void SetPasswordControlsEnabled(bool enabled, bool generateMissingPasswords)
        {
            passwordBoxReadOnly.IsEnabled = enabled;
            passwordBoxFull.IsEnabled = enabled;

            // Disabling wipes both boxes, and Apply will then store empty passwords.
            if (!enabled)
            {
                passwordBoxReadOnly.Text = string.Empty;
                passwordBoxFull.Text = string.Empty;
                return;
            }

            // Only empty boxes are filled, so a password the user typed survives toggling the
            // checkbox off and on only if... it is never cleared; whitespace-only text counts as
            // present here.
            if (generateMissingPasswords)
            {
                if (string.IsNullOrEmpty(passwordBoxReadOnly.Text))
                {
                    passwordBoxReadOnly.Text = GetRandomPassword();
                }

                if (string.IsNullOrEmpty(passwordBoxFull.Text))
                {
                    passwordBoxFull.Text = GetRandomPassword();
                }
            }
        }

        /// <summary>
        /// Gets the random password.
        /// </summary>
        /// <returns>The random password</returns>
        private string GetRandomPassword()
        {
            // Every generated password has length DefaultPasswordLength.
            return Peldevio.ApplicationFramework.Tools.Security.PasswordValidator.Instance.GeneratePassword(DefaultPasswordLength);
        }

        /// <summary>
        /// Handles the TextChanged event of the PasswordBoxReadOnly control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> Instance containing the event data.</param>
        private void PasswordBoxReadOnly_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.CheckPasswordStrength();
        }

        /// <summary>
        /// Handles the TextChanged event of the PasswordBoxFull control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.TextChangedEventArgs"/> Instance containing the event data.</param>
        private void PasswordBoxFull_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.CheckPasswordFullStrength();
        }

        /// <summary>
        /// Handles the Click event of the CheckBoxCport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> Instance containing the event data.</param>
        private void CheckBoxCport_Click(object sender, RoutedEventArgs e)
        {
            // Passing true here, unlike in the constructor, means switching the server on fills
            // any empty password box.
            this.UpdateControlsEnabled(true);
        }
    }
}
