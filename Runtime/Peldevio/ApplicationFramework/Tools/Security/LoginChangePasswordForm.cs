using System;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Asks the user for a new password and sets it through the security service; closes with OK once it is set.
    /// A password the service refuses (complexity, history) is shown and the dialog stays open.
    /// </summary>
    internal class LoginChangePasswordForm : SetNewPasswordDialog
    {
        private readonly string username;

        public LoginChangePasswordForm(string username, bool showLoginSucceededDialog)
            : base(" " + username)
        {
            this.username = username;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                try
                {
                    ServiceContainerCF.GetService<ISecurityServiceCF>().ChangePassword(username, NewPassword);
                }
                catch (Exception ex)
                {
                    ServiceContainerCF.GetService<IMessageBoxServiceCF>()?.Show(ex.Message, TextsCF.ChangePassword.GetTranslation());
                    DialogResult = DialogResult.None;
                    e.Cancel = true;
                }
            }

            base.OnFormClosing(e);
        }
    }
}
