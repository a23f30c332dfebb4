namespace Peldevio.ApplicationFramework.Tools.FtpServer.PropertyPages;

public partial class FtpServerPropertyPage
{
    /// <summary>
    /// Enables the settings that follow the "Enable FTP server" box; the credentials apply only
    /// while the server is enabled and anonymous login is not allowed.
    /// </summary>
    private void lb(bool useDefaults)
    {
        bool serverEnabled = this.enableFtpServerCheckBox.IsChecked == true;

        this.allowAnonymousCheckBox.IsEnabled = serverEnabled;
        this.sdCardAccessCheckBox.IsEnabled = serverEnabled;
        this.usbAccessCheckBox.IsEnabled = serverEnabled;

        this.EnableCredentials(serverEnabled && this.allowAnonymousCheckBox.IsChecked != true, useDefaults);
    }
}
