/*
 * Carries the username and password that a login POST sends to the login handler.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms
{
    public class LoginDataDto
    {
        public string username { get; set; }

        public string password { get; set; }
    }
}
