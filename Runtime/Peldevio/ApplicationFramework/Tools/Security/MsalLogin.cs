/*
 * Signs a user in through MSAL against an Entra or ADFS authority chosen from the domain login
 * configuration, refreshes tokens silently and clears cached accounts. Each interface method first
 * calls CreateMsalApplicationAndConfiguration to build a new public client application and fetch
 * the active OIDC provider configuration, and stops early when either is null. Interactive login
 * empties the shared token cache, then forces a credential prompt through the supplied custom web
 * UI. Failures are logged and returned as an OidcLoginResult with no token. Network and
 * client-creation failures also show a message box, and when local users are enabled the user can
 * choose Yes to set the result's middle flag for local login.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using log4net;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensibility;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Handles OIDC login functionality.
    /// </summary>
    public class MsalLogin : IOidcLogin
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MsalLogin));
        /// <summary>
        /// Only the two dialog paths read Value, so a successful login never resolves the message
        /// box service.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceCF> _messageBoxService;

        public MsalLogin(ILazy<IMessageBoxServiceCF> messageBoxService)
        {
            _messageBoxService = messageBoxService;
        }

        async Task<OidcLoginResult> IOidcLogin.LoginAsync(IDomainLoginConfiguration domainLoginConfiguration,
            CustomMsalWebUiCF customMsalWebUiCF)
        {
            // The null checks run in this order because an unsupported login type or a missing
            // active configuration returns (null, null) and should fail quietly. The builder
            // throwing returns a configuration without a client, which goes to CreateClientError
            // and shows a dialog.
            var (publicClientApplication, oidcProviderConfiguration) = CreateMsalApplicationAndConfiguration(domainLoginConfiguration);
            if (oidcProviderConfiguration == null)
            {
                return new OidcLoginResult(null, false, false);
            }

            if (publicClientApplication == null)
            {
                return CreateClientError(domainLoginConfiguration);
            }

            try
            {
                // Emptying the cache first means no account from an earlier session remains.
                // Together with Prompt.ForceLogin below, the user must always enter credentials
                // again.
                await RemoveAllAccountsInCacheAsync(publicClientApplication);

                // Scopes are split on single spaces with StringSplitOptions.None. For example,
                // "openid profile" becomes ["openid", "profile"], while "openid  profile" with two
                // spaces also yields an empty entry between them.
                var scopes = string.IsNullOrWhiteSpace(oidcProviderConfiguration.Scope)
                    ? Array.Empty<string>()
                    : oidcProviderConfiguration.Scope.Split(new[] { ' ' }, StringSplitOptions.None);

                var authResult = await publicClientApplication.AcquireTokenInteractive(scopes)
                    .WithCustomWebUi(customMsalWebUiCF)
                    .WithPrompt(Prompt.ForceLogin)
                    .ExecuteAsync();
                // Only this success path sets the third flag to true and carries the
                // authentication result.
                return new OidcLoginResult(authResult, false, true);
            }
            catch (MsalClientException authClientException)
            {
                // The specific catch clauses must stay above the general Exception catch, or they
                // would never be reached.
                return HandleMsalClientException(customMsalWebUiCF, authClientException);
            }
            catch (HttpRequestException exception)
            {
                return HandleHttpRequestException(domainLoginConfiguration, exception);
            }
            catch (Exception exception)
            {  
                Log.Error(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_103, exception);
                return new OidcLoginResult(null, false, false);
            }
        }

        /// <summary>
        /// Returns (true, result) only when a token is obtained. A missing client or configuration,
        /// or any exception, gives (false, null). WithForceRefresh makes MSAL skip a cached access
        /// token and ask the authority for a new one for the given account.
        /// </summary>
        async Task<(bool, AuthenticationResult?)> IOidcLogin.TryRefreshTokenAsync(IDomainLoginConfiguration domainLoginConfiguration, IAccount account)
        {
            var (publicClientApplication, oidcProviderConfiguration) = CreateMsalApplicationAndConfiguration(domainLoginConfiguration);
            if (publicClientApplication == null || oidcProviderConfiguration == null)
            {
                return (false, null);
            }

            try
            {
                var scopes = string.IsNullOrWhiteSpace(oidcProviderConfiguration.Scope)
                    ? Array.Empty<string>()
                    : oidcProviderConfiguration.Scope.Split(new[] { ' ' }, StringSplitOptions.None);

                var authResult = await publicClientApplication.AcquireTokenSilent(scopes, account)
                    .WithForceRefresh(true)
                    .ExecuteAsync();

                return (true, authResult);
            }
            catch (Exception exception)
            {
                Log.Error(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_105, exception);
                return (false, null);
            }
        }

        /// <summary>
        /// A new client is built here, but because UseSharedCache is set, it sees accounts cached
        /// by clients built in earlier calls.
        /// </summary>
        async Task IOidcLogin.RemoveAllAccountsInCacheAsync(
            IDomainLoginConfiguration domainLoginConfiguration)
        {
            var (publicClientApplication, oidcProviderConfiguration) =
                CreateMsalApplicationAndConfiguration(domainLoginConfiguration);
            if (publicClientApplication == null)
            {
                return;
            }

            await RemoveAllAccountsInCacheAsync(publicClientApplication);
        }

        /// <summary>
        /// Errors are logged and not rethrown. If one RemoveAsync throws, the loop stops and the
        /// accounts after it stay in the cache.
        /// </summary>
        private static async Task RemoveAllAccountsInCacheAsync(IPublicClientApplication publicClientApplication)
        {
            try
            {
                var cachedUsers = await publicClientApplication.GetAccountsAsync();
                foreach (var user in cachedUsers)
                {
                    await publicClientApplication.RemoveAsync(user);
                }
            }
            catch (Exception exception)
            {
                Log.Error(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_104, exception);
            }
        }

        /// <summary>
        /// There are three outcomes. A missing active configuration or an unknown login type gives
        /// (null, null), a builder exception gives (null, configuration), and success gives both.
        /// The null-forgiving operator only hides the nullability mismatch from the compiler.
        /// </summary>
        private static (IPublicClientApplication publicClientApplication, IOidcProviderConfiguration oidcProviderConfiguration) CreateMsalApplicationAndConfiguration(
            IDomainLoginConfiguration domainLoginConfiguration)
        {
            var oidcConfiguration = domainLoginConfiguration.GetActiveOidcConfiguration();
            if (oidcConfiguration == null)
            {
                return (null, null)!;
            }

            try
            {
                IPublicClientApplication publicClient;

                // Entra uses the generic WithAuthority, while ADFS needs WithAdfsAuthority. Both
                // share the same client ID, redirect URI and shared cache settings.
                if (domainLoginConfiguration.DomainLoginType == DomainLoginType.Entra)
                {
                    publicClient = PublicClientApplicationBuilder
                        .Create(oidcConfiguration.ClientID)
                        .WithAuthority(oidcConfiguration.AuthorityUri)
                        .WithRedirectUri(oidcConfiguration.RedirectUri)
                        .WithCacheOptions(new CacheOptions { UseSharedCache = true })
                        .Build();
                }
                else if (domainLoginConfiguration.DomainLoginType == DomainLoginType.ADFS)
                {
                    publicClient = PublicClientApplicationBuilder
                        .Create(oidcConfiguration.ClientID)
                        .WithAdfsAuthority(oidcConfiguration.AuthorityUri)
                        .WithRedirectUri(oidcConfiguration.RedirectUri)
                        .WithCacheOptions(new CacheOptions { UseSharedCache = true })
                        .Build();
                }
                else
                {
                    return (null, null)!;
                }

                return (publicClient, oidcConfiguration);
            }
            catch (Exception exception)
            {  
                Log.Error(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_106, exception);
                return (null, oidcConfiguration);
            }
        }


        /// <summary>
        /// When local users are enabled, a Yes/No dialog that defaults to No asks about local
        /// login, and the middle flag is true only if the user answers Yes. Otherwise an OK-only
        /// dialog is shown, and the flag stays false because dialogResult remains Cancel.
        /// </summary>
        private OidcLoginResult HandleHttpRequestException(IDomainLoginConfiguration domainLoginConfiguration, HttpRequestException exception)
        {
            Log.Error(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_107, exception);

            var dialogResult = PeldevioDialogResult.Cancel;
            if (domainLoginConfiguration.LocalUsersEnabled)
            {
                dialogResult = _messageBoxService.Value.Show(
                    TextsCF.DomainLoginCouldNotContactAuthorityServerLocalLoginEnabled,
                    TextsCF.NetworkError, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Error,
                    PeldevioDialogResult.No);
            }
            else
            {
                _messageBoxService.Value.Show(TextsCF.DomainLoginCouldNotContactAuthorityServer,
                    TextsCF.NetworkError, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            }

            return new OidcLoginResult(null,
                domainLoginConfiguration.LocalUsersEnabled &&
                dialogResult == PeldevioDialogResult.Yes, false);
        }

        /// <summary>
        /// A client exception while the custom web UI has ShowLocalUsersLogin set is treated as the
        /// user switching to local login, logged at info and passed on as the middle flag.
        /// Otherwise a cancel error code is logged at info and any other code at error with the
        /// code appended, and both return a plain failure.
        /// </summary>
        private static OidcLoginResult HandleMsalClientException(CustomMsalWebUiCF customMsalWebUiCF, MsalClientException authClientException)
        {
            if (customMsalWebUiCF.ShowLocalUsersLogin)
            {
                Log.Info(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_108);
                return new OidcLoginResult(null, customMsalWebUiCF.ShowLocalUsersLogin, false);
            }

            if (authClientException.ErrorCode == VulcanNetworkConstants_CF.USER_CANCELED)
            {
                Log.Info(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_109);
            }
            else
            {
                Log.Error(VulcanNetworkConstants_CF.HUMAN_LOG_MSG_110 + authClientException.ErrorCode,
                    authClientException);
            }

            return new OidcLoginResult(null, false, false);
        }

        /// <summary>
        /// Follows the same rules as HandleHttpRequestException, but with the client-creation texts
        /// and the general error caption: only a Yes answer with local users enabled sets the
        /// middle flag.
        /// </summary>
        private OidcLoginResult CreateClientError(IDomainLoginConfiguration domainLoginConfiguration)
        {
            var dialogResult = PeldevioDialogResult.Cancel;
            if (domainLoginConfiguration.LocalUsersEnabled)
            {
                dialogResult = _messageBoxService.Value.Show(
                    TextsCF.DomainLoginCouldNotCreateClientLocalLoginEnabled, TextsCF.ErrorCaption,
                    PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.No);
            }
            else
            {
                _messageBoxService.Value.Show(TextsCF.DomainLoginCouldNotCreateClient,
                    TextsCF.ErrorCaption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);
            }

            return new OidcLoginResult(null,
                domainLoginConfiguration.LocalUsersEnabled && dialogResult == PeldevioDialogResult.Yes,
                false);
        }
    }
}
