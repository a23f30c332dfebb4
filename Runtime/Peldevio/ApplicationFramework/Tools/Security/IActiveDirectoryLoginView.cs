/*
 * Contract for a view that shows Active Directory login and returns the result.
 */
namespace Peldevio.ApplicationFramework.Tools.Security
{
  public interface IActiveDirectoryLoginView
  {
    ActiveDirectoryLoginResult Show();
  }
}
