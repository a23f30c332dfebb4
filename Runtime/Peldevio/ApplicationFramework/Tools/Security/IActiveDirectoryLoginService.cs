/*
 * Contract for Active Directory login: direct login with credentials, refreshing a user through an
 * existing principal context, and a login view built by the caller.
 */
using System.DirectoryServices.AccountManagement;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  /// <summary>
  /// Interface for ActiveDirectoryLoginService
  /// </summary>
  public interface IActiveDirectoryLoginService
  {
    ActiveDirectoryLoginResult Login(string username, string password, IActiveDirectoryConfiguration configuration);
    ActiveDirectoryLoginResult RefreshUser(PrincipalContext userPrincipalContext, string userName);
    /// <summary>
    /// createView gets a LoginDelegate with the same credentials as Login but without the
    /// configuration, so the view can run logins itself.
    /// </summary>
    ActiveDirectoryLoginResult ShowLogin(IActiveDirectoryConfiguration configuration, System.Func< LoginDelegate, IActiveDirectoryLoginView > createView);
    
    public delegate ActiveDirectoryLoginResult LoginDelegate(string username, string password);
  }
}
