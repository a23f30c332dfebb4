/*
 * Contract for asking the user for a user name and password.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Services
{
    internal interface IAskForCredentialsService
    {
        (string userName, string password) AskForCredentials();
    }
}
