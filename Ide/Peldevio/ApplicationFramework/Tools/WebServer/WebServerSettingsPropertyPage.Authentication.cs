using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    public partial class WebServerSettingsPropertyPage
    {
        private void OnAuthenticationSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsAuthEnabled();
        }

        /// <summary>
        /// The user name and password apply only while the web server is enabled and uses basic
        /// authentication.
        /// </summary>
        private void UpdateIsAuthEnabled()
        {
            IsAuthEnabled.Value = IsWebServerEnabled.Value && UseBasicAuthentication.Value;
        }
    }
}
