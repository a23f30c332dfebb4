using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication.Forms
{
    /// <summary>
    /// This class provies simple implementation of Login and Logout handlers as
    /// well as utility functions to manage authentication state and session
    /// </summary>
    public class FormsAuthentication : IAuthenticator
    {
        private const string c_loginPath = "/login";
        public const string FormsAuthSessionKey = "FormsAuthenticator.IsAuthenticated";

        private readonly IDictionary<string, string> m_credentials;

        public FormsAuthentication(IDictionary<string, string> credentials)
        {
            m_credentials = credentials;
        }

        /// <summary>
        /// Wire up the Login/Logout handlers and the login script
        /// </summary>
        /// <param name="routes"></param>
        public void Initialize(RouteTable routes)
        {
            routes.InsertFirst(new RouteData
            {
                AllowAnonymous = true,
                Codecs = new IMediaTypeWriter[0],
                HandlerType = typeof(LoginScriptHandler),
                Path = "/login.js",
                ResourceType = typeof(StreamResource)
            });

            routes.InsertFirst(new RouteData
            {
                AllowAnonymous = true,
                Codecs = new IMediaTypeWriter[0],
                HandlerType = typeof(LogoutHandler),
                Path = "/logout",
                ResourceType = typeof(object)
            });

            routes.InsertFirst(new RouteData
            {
                AllowAnonymous = true,
                Codecs = new IMediaTypeWriter[0],
                HandlerType = typeof(LoginHandler),
                Path = c_loginPath,
                ResourceType = typeof(LoginDataDto)
            });
        }

        /// <summary>
        /// Simple utility function that checks if the user is authenticated and if not sets up to redirect them to the login page.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool IsAuthenticatedWithSideEffects(ICommunicationContext context)
        {
            var authenticated = context.Session.TryGetValue<bool>(FormsAuthSessionKey, false);
            if (!authenticated)
            {
                if (context.PipelineData.Route.RedirectToLogin)
                {
                    context.PipelineData.OperationResult = OperationResult.Found();
                }
                else
                {
                    context.PipelineData.OperationResult = OperationResult.NotAuthorized();
                }

                context.Response.AddHeader(HeaderNames.Location, c_loginPath + context.Request.Path);
            }

            return authenticated;
        }

        public virtual bool Login(string userName, string password, ISession session)
        {
            if (userName == null || !m_credentials.ContainsKey(userName) || m_credentials[userName] != password)
            {
                // Either the username doesn't exist in the database
                // or the password does not match that of the account's
                return false;
            }

            session.PutValue(FormsAuthSessionKey, true);
            return true;
        }

        public virtual void Logout(ISession session)
        {
            session.DeleteValue(FormsAuthSessionKey);
        }
    }
}
