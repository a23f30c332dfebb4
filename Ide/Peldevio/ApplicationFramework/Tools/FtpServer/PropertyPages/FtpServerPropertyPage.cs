/*
 * Lets the user view and edit the current project's FTP server settings: whether the server is
 * enabled, USB and SD card access, user name, password and anonymous access. The constructor
 * copies these values from the project manager's current project into the controls. Validate
 * writes them back only after the password check passes. That check runs only while the server is
 * enabled. The password strength display is refreshed on load and whenever the password text
 * changes.
 */
namespace Peldevio.ApplicationFramework.Tools.FtpServer.PropertyPages;

using System.Windows.Controls;

using Core.Api.Service;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.CommonPropertyPages;
using Peldevio.ApplicationFramework.Tools.Security;

public partial class FtpServerPropertyPage : ServerPropertyPage
{
    private readonly IProjectManager projectManager;

    /// <summary>
    /// Resolves the project manager from the service container and delegates to the other
    /// constructor.
    /// </summary>
    public FtpServerPropertyPage() : this(ServiceContainerCF.GetService<IProjectManager>())
    {
    }

    public FtpServerPropertyPage(IProjectManager projectManager)
    {
        this.projectManager = projectManager;
        // Must run before InitControls, because the control fields it reads are created here.
        this.InitializeComponent();
        this.lb(false);
        this.InitControls();
    }

    private void InitControls()
    {
        this.enableFtpServerCheckBox.IsChecked = this.projectManager.Project.FtpServerSettings.FtpServerEnabled;
        this.usbAccessCheckBox.IsChecked = this.projectManager.Project.FtpServerSettings.FtpServerUsbAccess;
        this.sdCardAccessCheckBox.IsChecked = this.projectManager.Project.FtpServerSettings.FtpServerSdCardAccess;
        this.userNameTextBox.Text = this.projectManager.Project.FtpServerSettings.NTLMUser;
        this.passwordTextBox.Text = this.projectManager.Project.FtpServerSettings.NTLMPassword;
        // Refreshes the strength display for the password just loaded from the settings.
        this.UpdateStrength();
        this.allowAnonymousCheckBox.IsChecked = this.projectManager.Project.FtpServerSettings.FtpServerAllowAnonymous;
    }

    public override bool Validate()
    {
        // IsChecked must not be null here, since .Value would throw for an indeterminate state.
        if (this.enableFtpServerCheckBox.IsChecked.Value)
        {
            // When anonymous access is allowed, the typed password is not checked; an empty string
            // is validated in its place.
            string password = this.allowAnonymousCheckBox.IsChecked.Value ? string.Empty : this.passwordTextBox.Text;

            if (!this.ValidatePassword(TextsIde.FTPServerPropertyPage_PasswordLabel, password))
            {
                return false;
            }
        }

        // Reached only when the server is disabled or the password check passed. SaveSettings
        // returns true in every case, so the password check alone decides the result.
        return this.SaveSettings();
    }

    private bool SaveSettings()
    {
        this.projectManager.Project.FtpServerSettings.FtpServerEnabled = this.enableFtpServerCheckBox.IsChecked.Value;
        this.projectManager.Project.FtpServerSettings.FtpServerUsbAccess = this.usbAccessCheckBox.IsChecked.Value;
        this.projectManager.Project.FtpServerSettings.FtpServerSdCardAccess = this.sdCardAccessCheckBox.IsChecked.Value;
        this.projectManager.Project.FtpServerSettings.NTLMUser = this.userNameTextBox.Text;
        // The typed password is saved as entered even when anonymous access is allowed, because
        // only validation substituted the empty string.
        this.projectManager.Project.FtpServerSettings.NTLMPassword = this.passwordTextBox.Text;
        this.projectManager.Project.FtpServerSettings.FtpServerAllowAnonymous = this.allowAnonymousCheckBox.IsChecked.Value;

        return true;
    }

    /// <summary>
    /// Disabling clears both credential fields. Enabling with useDefaults fills only empty fields,
    /// using "admin" and a generated password. Enabling without defaults leaves the text as it is.
    /// </summary>
    private void EnableCredentials(bool enabled, bool useDefaults)
    {
        this.userNameTextBox.IsEnabled = enabled;
        this.passwordTextBox.IsEnabled = enabled;

        if (!enabled)
        {
            this.userNameTextBox.Text = string.Empty;
            this.passwordTextBox.Text = string.Empty;

            return;
        }

        if (!useDefaults)
        {
            return;
        }

        if (string.IsNullOrEmpty(this.userNameTextBox.Text))
        {
            this.userNameTextBox.Text = "admin";
        }

        if (string.IsNullOrEmpty(this.passwordTextBox.Text))
        {
            this.passwordTextBox.Text = PasswordValidator.Instance.GeneratePassword();
        }
    }

    private void OnPasswordTextChanged(object sender, TextChangedEventArgs e)
    {
        this.UpdateStrength();
    }

    private void UpdateStrength()
    {
        // Maps the validator's strength rating for the current text to its display name.
        this.passwordStrengthTextBox.Text = PasswordValidator.Instance.GetStrength(this.passwordTextBox.Text).DisplayName();
    }

    private void OnAllowAnonymousClick(object sender, System.Windows.RoutedEventArgs e)
    {
        this.lb(true);
    }

    private void OnEnableFtpServerClick(object sender, System.Windows.RoutedEventArgs e)
    {
        this.lb(true);
    }
}
