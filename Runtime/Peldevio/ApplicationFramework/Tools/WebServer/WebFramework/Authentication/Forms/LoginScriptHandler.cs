using Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms
{
    public class LoginScriptHandler
    {
        private readonly EmbeddedFileReader m_embeddedFileReader;

        public LoginScriptHandler(IRequest request, IResponse response)
        {
            m_embeddedFileReader = new EmbeddedFileReader(request, response, "/login");
        }

        public object Get()
        {
            // This is not supposed to throw. It is an embedded resource and it must exist.
            return m_embeddedFileReader.Get("/login.js");
        }
    }
}
