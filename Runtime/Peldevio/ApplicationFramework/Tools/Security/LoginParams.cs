using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Encapsulates necessary parameters for a login operation
    /// </summary>
    public class LoginParams : ILoginParams
    {
        #region Private Variables

        private string userName;
        private string password;
        private bool showLoginSucceededDialog;
        private bool showLoginFailedDialog;
        private bool showPasswordChangeOption;
        private IDomainLoginConfiguration domainLoginConfiguration;

        #endregion

        #region Ctor

        /// <summary>
        /// Init properites
        /// </summary>
        public LoginParams()
        {
            // display succeeded dialog
            showLoginSucceededDialog = true;

            // display failed dialog
            showLoginFailedDialog = true;

            // display password change option
            showPasswordChangeOption = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// UserName who will be used in login operation
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// Password which will be used in login operation
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Show success dialog when user enters correct password
        /// </summary>
        public bool ShowLoginSucceededDialog
        {
            get { return showLoginSucceededDialog; }
            set { showLoginSucceededDialog = value; }
        }

        /// <summary>
        /// Show failure dialog when user enters wrong password
        /// </summary>
        public bool ShowLoginFailedDialog
        {
            get { return showLoginFailedDialog; }
            set { showLoginFailedDialog = value; }
        }

        /// <summary>
        /// Show password change option when user enters correct password
        /// </summary>
        public bool ShowPasswordChangeOption
        {
            get { return showPasswordChangeOption; }
            set { showPasswordChangeOption = value; }
        }

        /// <summary>
        /// Get or set the domain login configuration
        /// </summary>
        public IDomainLoginConfiguration DomainLoginConfiguration
        {
            get { return domainLoginConfiguration; }
            set { domainLoginConfiguration = value; }
        }

        #endregion
    }
}
