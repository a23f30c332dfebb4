using Microsoft.Identity.Client;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Login result class for OpenID connect.
    /// </summary>
    public class OidcLoginResult : DomainLoginResult
    {
        /// <summary>
        /// Private variable for <see cref="AuthenticationResult" /> property.
        /// </summary>
        private readonly AuthenticationResult authenticationResult;

        /// <summary>
        /// Initializes an instance of the <see cref="OidcLoginResult" /> class.
        /// </summary>
        /// <param name="authenticationResult"><see cref="AuthenticationResult" /> instance corresponding to authentication method.</param>
        /// <param name="showLocalUserLogin">Flag indicating whether to show local login form.</param>
        /// <param name="loginSuccesful">Result of the login process.</param>
        public OidcLoginResult(AuthenticationResult authenticationResult = null, bool showLocalUserLogin = false, bool loginSuccesful = true) : base(showLocalUserLogin, loginSuccesful)
        {
            this.authenticationResult = authenticationResult;
        }

        /// <summary>
        /// Gets <see cref="AuthenticationResult" /> instance after login.
        /// </summary>
        public AuthenticationResult AuthenticationResult => authenticationResult;
    }
}
