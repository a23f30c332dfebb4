/*
 * Signs users in against an Active Directory domain and returns a result that carries the bound
 * domain context and the user's group names. ShowLogin hands a view factory a callback that runs
 * Login with the configured domain, so the view decides when credentials are checked. Login binds
 * with the supplied credentials and reads the user's groups; on an exception it logs it, shows a
 * localized warning and returns an unsuccessful result. RefreshUser re-reads a user through an
 * existing context and reports failure for missing, locked, disabled or expired accounts.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Windows.Forms;
using log4net;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security;
using ILogger = log4net.ILog;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    public class ActiveDirectoryLoginResult : DomainLoginResult
    {
        private readonly PrincipalContext _principalContext;
        private readonly System.Collections.Generic.IReadOnlyList<string> _groups;

        /// <summary>
        /// Used for failed results: PrincipalContext and Groups both stay null here.
        /// </summary>
        public ActiveDirectoryLoginResult(bool showLocalUserLogin = false, bool loginSuccesful = false)
            : base(showLocalUserLogin, loginSuccesful)
        {
        }

        public ActiveDirectoryLoginResult(PrincipalContext principalContext, System.Collections.Generic.IReadOnlyList<string> groups, bool showLocalUserLogin = false, bool loginSuccesful = false)
            : base(showLocalUserLogin, loginSuccesful)
        {
            _principalContext = principalContext;
            // A null group list becomes an empty array, so Groups is non-null whenever this
            // constructor is used.
            _groups = groups ?? System.Array.Empty<string>();
        }

        public PrincipalContext PrincipalContext
        {
            get { return _principalContext; }
        }

        public System.Collections.Generic.IReadOnlyList<string> Groups
        {
            get { return _groups; }
        }
    }
}

internal class ActiveDirectoryLoginService : IActiveDirectoryLoginService
{
    private static readonly ILogger LogCF = LogManager.GetLogger( typeof( ActiveDirectoryLoginService ) );

    public ActiveDirectoryLoginResult ShowLogin(IActiveDirectoryConfiguration adConfig, Func<IActiveDirectoryLoginService.LoginDelegate, IActiveDirectoryLoginView> view)
    {
        // The callback captures adConfig, so the view supplies only username and password, and the
        // result of Show is passed back unchanged.
        return view.Invoke((username, password) => Login(username, password, adConfig)).Show();
    }

    public ActiveDirectoryLoginResult RefreshUser(PrincipalContext domainContext, string username)
    {
        try
        {
            using (var user = UserPrincipal.FindByIdentity(domainContext, username))
            {
                // For a null user, user?.IsAccountLockedOut() yields null, and null != false is
                // true, so a missing user is rejected here. A null AccountExpirationDate makes the
                // comparison false, so accounts with no expiry pass.
                if (user?.IsAccountLockedOut() != false || user.Enabled == false || user.AccountExpirationDate < DateTime.Now)
                {
                    return new ActiveDirectoryLoginResult();
                }

                using (var groups = user.GetGroups(domainContext))
                {
                    var groupNames = groups.Select(x => x.Name).ToList();
                    // The caller's context is placed in the result rather than a new one.
                    return new ActiveDirectoryLoginResult(domainContext, groupNames, false, true);
                }
            }
        }
        catch (Exception)
        {
            return new ActiveDirectoryLoginResult();
        }
    }

    public ActiveDirectoryLoginResult Login(string username, string password, IActiveDirectoryConfiguration adConfig)
    {
        try
        {
            // The context is not disposed here because it is returned inside the successful
            // result.
            var principalContext = new PrincipalContext(ContextType.Domain, adConfig.Domain, username, password);

            // If no user matches, GetGroups is called on null and the NullReferenceException
            // reaches the final catch, which shows the unknown-error message.
            using (UserPrincipal userPrincipal = UserPrincipal.FindByIdentity(principalContext, username))
            using (var groups = userPrincipal.GetGroups(principalContext))
            {
                var groupNames = groups.Select(x => x.Name).ToList();
                return new ActiveDirectoryLoginResult(principalContext, groupNames, false, true);
            }
        }
        catch (DirectoryServicesCOMException ex)
        {
            LogCF.Error("", ex);
            ShowMessageBox(MultiLanguageCFExtension.GetTranslation(TextsCF.InvalidUsernameOrPassword), MultiLanguageCFExtension.GetTranslation(TextsCF.LoginFailure));
            return new ActiveDirectoryLoginResult();
        }
        catch(PrincipalServerDownException ex)
        {
            LogCF.Error("", ex);
            ShowMessageBox(MultiLanguageCFExtension.GetTranslation(TextsCF.DomainServerConnectionError), MultiLanguageCFExtension.GetTranslation(TextsCF.LoginFailure));
            return new ActiveDirectoryLoginResult();
        }
        catch (Exception ex)
        {
            LogCF.Error( ex );
            ShowMessageBox(MultiLanguageCFExtension.GetTranslation(TextsCF.UnknownError), MultiLanguageCFExtension.GetTranslation(TextsCF.LoginFailure));
            return new ActiveDirectoryLoginResult();
        }
    }

    /// <summary>
    /// Uses the registered message box service when the container has one, otherwise falls back to
    /// a Windows Forms warning box.
    /// </summary>
    private void ShowMessageBox(string message, string title)
    {
        var messageBoxService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF>();
        if (messageBoxService == null)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }
        else
        {
            messageBoxService.Show(message, title, true, true, null);
        }
    }
}
