using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.WebServer.Website.Shared;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms
{
    /// <summary>
    /// This handler returns the login page on GET requests and performs the login on POST requests.
    /// </summary>
    public class LoginHandler
    {
        private readonly ISession m_session;
        private readonly IResponse m_response;
        private readonly FormsAuthentication m_authenticator;
        private readonly EmbeddedFileReader m_embeddedFileReader;
        private readonly FileReader m_fileReader;
        
        public LoginHandler(IRequest request, IResponse response, ISession session) :
            this(
                session,
                response,  
                ServiceContainerCF.GetService<IAuthenticator>() as FormsAuthentication,
                new EmbeddedFileReader(request, response, "/login"),
                new FileReader(request, response))
        {
        }

        public LoginHandler(
            ISession session,
            IResponse response,
            FormsAuthentication authenticator,
            EmbeddedFileReader embeddedFileReader,
            FileReader fileReader)
        {
            m_session = session;
            m_authenticator = authenticator;
            m_response = response;
            m_fileReader = fileReader;
            m_embeddedFileReader = embeddedFileReader;
        }

        public object Get()
        {
            // The server decides which login page is shown
            // If the developer has wired up their own login.html in their website, it is read from the file system
            // otherwise the built in login page is the default.    
            return m_fileReader.HasFile("/login.html") ?
              m_fileReader.Get("/login.html"): m_embeddedFileReader.Get("/login.html");
        }

        public object Post(LoginDataDto login)
        {
            if (m_authenticator.Login(login.username, login.password, m_session))
            {
                return OperationResult.Ok(null);
            }

            return OperationResult.NotAuthorized();
        }
    }
}
