/*
 * Holds web server settings: a port, a basic-authentication switch, and the user name and password
 * for that authentication.
 */
namespace Peldevio.ApplicationFramework.Interfaces.WebServer
{
    public interface IWebServerRootComponent
    {
        int Port { get; set; }
        bool UseBasicAuthentication { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
    }
}
