namespace Peldevio.ApplicationFramework.Tools.CommonPropertyPages
{
    using Peldevio.ApplicationFramework.Common.Extensions;
    using Peldevio.ApplicationFramework.Common.Security;
    using Peldevio.ApplicationFramework.Controls.PropertySheet;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Tools.Security;

    /// <summary>
    /// Represents a base class for server property pages with user name and password support.
    /// </summary>
    public class ServerPropertyPage : PropertyPage
    {
        /// <summary>Default user name</summary>
        protected const string DefaultUser = "user";

        /// <summary>
        /// Gets the tool tip for a user's password input.
        /// </summary>
        public string PasswordTooltip
        {
            get
            {
                // The minimum length is read from the validator on every get, so the tooltip
                // follows any change to that setting.
                var minStrength = string.Format(TextsIde.PasswordMaxStrengthToolTip, PasswordValidator.Instance.MinimumLength);
                return string.Format("{0} {1}", TextsIde.PasswordToolTip, minStrength);
            }
        }

        /// <summary>
        /// Validate the given password.
        /// </summary>
        /// <param name="passwordLabel">The label of the user's password, be it primary or backup.</param>
        /// <param name="password">The user's current password.</param>
        /// <param name="showPasswordLabelWhenEmpty">Show the password label when empty during password validation.</param>
        /// <returns>true if the password is valid, false otherwise.</returns>
        protected bool ValidatePassword(string passwordLabel, string password, bool showPasswordLabelWhenEmpty = false)
        {
            // An empty or null password is passed to the validator too, so its strength decides
            // whether the user is asked to confirm.
            PasswordStrength strength = PasswordValidator.Instance.GetStrength(password);
            if (PasswordValidator.Instance.IsStrengthSufficient(strength) == false)
            {
                // A weak password is not rejected outright: the user chooses, and the result of
                // that dialog becomes the validation result.
                return this.ConfirmWeakPassword(passwordLabel, password, strength.DisplayName(), showPasswordLabelWhenEmpty);
            }

            return true;
        }

        /// <summary>
        /// Open a dialog box to inform the user that the given password is weak and ask to retype the password
        /// </summary>
        /// <param name="passwordLabel">The label of the user's password, be it primary or backup.</param>
        /// <param name="password">The user's current password.</param>
        /// <param name="strength">The perceived strength of the given password.</param>
        /// <param name="showPasswordLabelWhenEmpty">Show the password label when empty during password validation.</param>
        /// <returns>true if the user wishes to accept the weak password, false otherwise.</returns>
        private bool ConfirmWeakPassword(string passwordLabel, string password, string strength, bool showPasswordLabelWhenEmpty)
        {
            var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

            // An empty or null password gets the "no password" warning instead of the "insecure"
            // one, even though both go through the same dialog.
            var warningMessagePart = string.IsNullOrEmpty(password) ? TextsIde.Password_NoPassword : TextsIde.Password_InsecurePassword;
            var warning = string.Format("{0}: {1}", TextsIde.Warning, warningMessagePart);

            string message;

            if (string.IsNullOrEmpty(password))
            {
                // With a backup and a primary password on the same page, the label tells the user
                // which of the two is empty.
                if (showPasswordLabelWhenEmpty)
                {
                    message = string.Format("{0} {1}", passwordLabel, TextsIde.PasswordNoneAccept);
                }
                else
                {
                    message = TextsIde.PasswordNoneAccept;
                }
            }
            else
            {
                // The insecure-password text is appended directly with no separator, so any
                // spacing has to come from the resource strings.
                message = string.Format("{0} {1}{2}", TextsIde.PasswordStrength, strength, TextsIde.PasswordInsecureAccept);
            }

            // "No" is both the default button and the result passed for a dismissed dialog, so
            // closing it without choosing rejects the weak password.
            return messageBoxService.Show(
                message,
                warning,
                PeldevioMessageBoxButtons.YesNo,
                PeldevioMessageBoxIcon.Warning,
                PeldevioMessageBoxDefaultButton.Button2,
                PeldevioDialogResult.No)
                == PeldevioDialogResult.Yes;
        }
    }
}
