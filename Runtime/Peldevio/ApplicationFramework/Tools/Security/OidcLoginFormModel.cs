using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.WebBrowser;
using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Model corresponding to <see cref="OidcLoginForm" />.
    /// </summary>
    public class OidcLoginFormModel
    {
        /// <summary>
        /// Private variable for <see cref="CloseAction"/> property. 
        /// </summary>
        private Action closeAction;

        /// <summary>
        /// Private variable for <see cref="StartUri" /> property.
        /// </summary>
        private readonly string startUri;

        /// <summary>
        /// Private variable for <see cref="RedirectUri" /> property.
        /// </summary>
        private readonly Uri redirectUri;

        /// <summary>
        /// Private variable for <see cref="Semaphore" /> property.
        /// </summary>
        private readonly SemaphoreSlim semaphore;

        /// <summary>
        /// Private variable for <see cref="EnableLocalUsers" /> property.
        /// </summary>
        private readonly bool enableLocalUsers;

        /// <summary>
        /// Private variable for <see cref="ReturnUri" /> property.
        /// </summary>
        private Uri returnUri;

        /// <summary>
        /// Private variable for <see cref="ShowLocalUsersLogin" /> property.
        /// </summary>
        private bool showLocalUsersLogin;

        /// <summary>
        /// Handler for navigation event on WebBrowser control.
        /// </summary>
        public readonly EventHandler<NavigatingEventArgs> WebBrowserNavigating;

        /// <summary>
        /// Initializes an instance of the <see cref="OidcLoginFormModel" /> class.
        /// </summary>
        /// <param name="startUri">Start URI for the external authentication.</param>
        /// <param name="redirectUri">Redirection URI after successful external authentication.</param>
        /// <param name="semaphore">Semaphore that releases the blocked <see cref="OidcLoginManager" /> instance once login process completes.</param>
        /// <param name="enableLocalUsers">Flag that enables login via local users in case login via external provider fails. It enables clicking on button to open local login.</param>
        public OidcLoginFormModel(string startUri, Uri redirectUri, SemaphoreSlim semaphore, bool enableLocalUsers)
        {
            Assert.IsNotNull(startUri, nameof(startUri));
            Assert.IsNotNull(redirectUri, nameof(redirectUri));
            Assert.IsNotNull(semaphore, nameof(semaphore));
            this.startUri = startUri;
            this.redirectUri = redirectUri;
            this.semaphore = semaphore;
            this.enableLocalUsers = enableLocalUsers;
            WebBrowserNavigating += OnWebBrowserNavigating;
        }

        /// <summary>
        /// Action which closes <see cref="OidcLoginForm"/>.
        /// </summary>
        public Action CloseAction { get => closeAction; set => closeAction = value; }

        /// <summary>
        /// Gets start URI for the external authentication.
        /// </summary>
        public string StartUri => startUri;

        /// <summary>
        /// Gets redirection URI after successful external authentication.
        /// </summary>
        public Uri RedirectUri => redirectUri;

        /// <summary>
        /// Gets semaphore that releases the blocked <see cref="OidcLoginManager" /> instance once login process completes.
        /// </summary>
        public SemaphoreSlim Semaphore => semaphore;

        /// <summary>
        /// Gets a flag that enables login via local users in case login via external provider fails.
        /// It enables clicking on button to open local login.
        /// </summary>
        public bool EnableLocalUsers => enableLocalUsers;

        /// <summary>
        /// Gets return URI of the Web browser, it is available after completion of authentication process and redirection.
        /// </summary>
        public Uri ReturnUri { get => returnUri; private set => returnUri = value; }

        /// <summary>
        /// Gets a flag indicating whether to show local login form in OIDC case.
        /// </summary>
        public bool ShowLocalUsersLogin { get => showLocalUsersLogin; protected set => showLocalUsersLogin = value; }

        /// <summary>
        /// Invokes closing of the window.
        /// </summary>
        /// <param name="showLocalLogin">Flag that specifies whether to show local login screen after closing.</param>
        public void Close(bool showLocalLogin)
        {
            ShowLocalUsersLogin = showLocalLogin;
            Semaphore.Release();
            if (CloseAction != null)
            {
                CloseAction();
            }
        }

        /// <summary>
        /// Handles navigation of the Web browser control, cancels navigation once the redirection URI is detected and returns result URI.
        /// If redirection URI is detected, it invokes <see cref="Close(bool)" /> method.
        /// </summary>
        /// <param name="sender">Sender that invokes event.</param>
        /// <param name="e">EventArgs for the event, holds target URI and also provides means to cancel it.</param>
        private void OnWebBrowserNavigating(object sender, NavigatingEventArgs e)
        {
            if (IsRedirectUri(e.Uri, RedirectUri))
            {
                e.Cancel = true;
                ReturnUri = e.Uri;
                Close(false);
            }
        }

        /// <summary>
        /// Performs an Exact matching of an Absolute URI with another to determine if the originating URI exactly matches the redirect URI,
        /// or if there is a path appended for the redirect URI.
        /// </summary>
        /// <param name="target">target/originating URI.</param>
        /// <param name="redirectUri">AbsoluteURI that target has to match against.</param>
        /// <returns>Bool indicating whether target is a redirect URI</returns>
        private bool IsRedirectUri(Uri target, Uri redirectUri) => target.AbsoluteUri.StartsWith(redirectUri.AbsoluteUri);
    }
}
