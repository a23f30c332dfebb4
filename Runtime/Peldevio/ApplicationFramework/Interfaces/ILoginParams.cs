using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for login system parameters
    /// </summary>
    public interface ILoginParams
    {
        #region Properties

        /// <summary>
        /// Gets and sets the current user name
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string UserName { get; set; }

        /// <summary>
        /// Gets and sets the current password.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string Password { get; set; }

        /// <summary>
        /// Indicates if the login succeeded dialog should be shown
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ShowLoginSucceededDialog { get; set; }

        /// <summary>
        /// Indicates if the login succeeded dialog should be shown
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ShowLoginFailedDialog { get; set; }

        /// <summary>
        /// Indicates if the option to change password should be shown
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ShowPasswordChangeOption { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        Security.IDomainLoginConfiguration DomainLoginConfiguration { get; set; }
        #endregion
    }
}
