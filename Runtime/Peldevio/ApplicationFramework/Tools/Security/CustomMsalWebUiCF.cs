/*
 * Gives MSAL a custom web UI that shows an OIDC login dialog and returns the redirect URI it
 * captures. AcquireAuthorizationCodeAsync moves to the UI thread when needed, shows the dialog,
 * then waits on a semaphore passed into the dialog's model before reading that model's ReturnUri.
 * The model field is shared by both steps, so the dialog must be shown first.
 */
using Microsoft.Identity.Client.Extensibility;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class CustomMsalWebUiCF : ICustomWebUi
    {
        protected OidcLoginFormModel m_OidcLoginViewModel;
        /// <summary>
        /// Starts at zero with a maximum of one, so the wait blocks until one release happens.
        /// </summary>
        protected readonly SemaphoreSlim m_semaphoreSlim = new SemaphoreSlim(0, 1);

        protected readonly bool m_EnableLocalUsers;
        public CustomMsalWebUiCF(ILoginParams loginParams)
        {
            // A missing login configuration leaves local users disabled.
            m_EnableLocalUsers = loginParams.DomainLoginConfiguration?.LocalUsersEnabled ?? false;
        }

        /// <summary>
        /// Valid only after ShowOidcDialog has created the model.
        /// </summary>
        public bool ShowLocalUsersLogin => m_OidcLoginViewModel.ShowLocalUsersLogin;
        
        
        public Task<Uri> AcquireAuthorizationCodeAsync(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                return PeldevioApplication.InvokeAsync<Uri>(() =>
                {
                    ShowOidcDialog(authorizationUri, redirectUri);
                    return AcquireAuthorizationCodeInternalAsync(cancellationToken);
                });
            }
            ShowOidcDialog(authorizationUri, redirectUri);
            return AcquireAuthorizationCodeInternalAsync(cancellationToken);
        }

        protected virtual void ShowOidcDialog(Uri authorizationUri, Uri redirectUri)
        {
            m_OidcLoginViewModel = new OidcLoginFormModel(authorizationUri.AbsoluteUri, redirectUri, m_semaphoreSlim, m_EnableLocalUsers);
            var form = new OidcLoginForm(m_OidcLoginViewModel);
            form.ShowDialog();
        }

        private async Task<Uri> AcquireAuthorizationCodeInternalAsync(CancellationToken cancellationToken)
        {
            // If cancelled, this throws OperationCanceledException instead of returning a URI.
            await m_semaphoreSlim.WaitAsync(cancellationToken);
            return m_OidcLoginViewModel.ReturnUri;
        }
        
    }
}
