/*
 * Handles GET on the logout route by removing the authenticated flag from the caller's session
 * through the forms authenticator, then answering OK.
 */
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms
{
    public class LogoutHandler
    {
        private readonly ISession m_session;
        private readonly FormsAuthentication m_authenticator;

        /// <summary>
        /// Uses the authenticator registered in the service container, cast with 'as', so that
        /// registration must be a FormsAuthentication instance.
        /// </summary>
        public LogoutHandler(ISession session) :
            this(session, ServiceContainerCF.GetService<IAuthenticator>() as FormsAuthentication)
        {
        }

        internal LogoutHandler(ISession session, FormsAuthentication authenticator)
        {
            m_session = session;
            m_authenticator = authenticator;
        }
        
        public object Get()
        {
            m_authenticator.Logout(m_session);
            return OperationResult.Ok(null);
        }
    }
}
