using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  /// <summary>
  /// Handles the OpenID Connect (OIDC) login process using MSAL (Microsoft Authentication Library).
  /// Initiates the authentication flow, processes the response, and returns the result.
  /// </summary>
  public interface IOidcLogin
  {
    /// <summary>
    /// The custom web UI is handed to the interactive login flow.
    /// </summary>
    Task<OidcLoginResult> LoginAsync(IDomainLoginConfiguration configuration, CustomMsalWebUiCF customWebUi);
    /// <summary>
    /// The tuple reports whether a refresh happened along with the authentication result.
    /// </summary>
    Task<(bool isTokenRefreshed, AuthenticationResult authenticationResult)> TryRefreshTokenAsync(IDomainLoginConfiguration configuration, IAccount accountToRefresh);
    /// <summary>
    /// Removes all cached accounts for the given configuration.
    /// </summary>
    public Task RemoveAllAccountsInCacheAsync(IDomainLoginConfiguration configuration);
  }
}
