/*
 * Dialog that binds to itself and lets the caller read back the username and password typed into
 * its controls once it closes.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Views
{
    using System;
    using System.Windows.Controls;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;

    public partial class CredentialsDialog : MultiLanguageAwareSystemDialog
    {
        public CredentialsDialog()
        {
            // Binding to itself lets the XAML bind directly to this dialog's own properties.
            this.DataContext = this;

            this.ApplyResourcesOnWindow(); //This need to be called after this.DataContext is set.

            // Username and Password read these controls directly, so they only have values after
            // this call.
            InitializeComponent();
        }

#region Public methods
        public string Username
        {
            get
            {
                return this.UsernameTextBox.Text;
            }
        }

        public string Password
        {
            get
            {
                // Read from the password box on each access; nothing is copied into a field.
                return this.PasswordInput.Password;
            }
        }
#endregion

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e); 
        }
    }
}
