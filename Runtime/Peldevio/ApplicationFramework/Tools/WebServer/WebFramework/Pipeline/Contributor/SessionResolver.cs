using System;
using System.Collections.Specialized;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Http;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor
{
    /// <summary>
    /// Looks for an incoming cookie for a session id. If it finds a session with that id it
    /// puts it on the context.
    /// If it does not find one, it starts a new session.
    /// If it can not get a session, it renders a 503 Service Unavailable error.
    /// If a new session is started, then it will put the new session id on the session cookie, so that
    /// the client can remind us who they are.
    /// </summary>
    public class SessionResolver : IPipelineContributor
    {
        private readonly ISessionManager sessionManager;
        private readonly string SessionVarKey = "session";

        public SessionResolver(ISessionManager sessionManager)
        {
            this.sessionManager = sessionManager;
        }

        public PipelineContinuation Process(ICommunicationContext context)
        {
            var sessionCookie = GrabCookie(context);
            var session = sessionManager.GetSessionAndRenewLease(sessionCookie)
                          ?? MakeNewSession(context);
            context.Session = session;
            if (session == null)
            {
                context.PipelineData.OperationResult = OperationResult.ServiceUnavailable();
                return PipelineContinuation.RenderNow;
            }

            return PipelineContinuation.Continue;
        }

        /// <summary>
        /// Creates a new session and puts the session cookie on the user's browser.
        /// </summary>
        /// <returns></returns>
        private ISession MakeNewSession(ICommunicationContext context)
        {
            var session = sessionManager.StartNewSession();
            if (session == null)
                return session;

            var format = "{0}={1}; path=/; expires={2}; HttpOnly";
            var varKey = SessionVarKey;
            var id = session.Id;
            var utcNow = DateTime.UtcNow;
            utcNow = utcNow.AddYears(1);
            var expires = utcNow.ToString("ddd, dd MMM yyy hh':'mm':'ss 'GMT'");
            var sessionCookieValue = String.Format(format, varKey, id, expires);
            context.Response.AddHeader(HeaderNames.SetCookie,
                sessionCookieValue);
            return session;
        }

        private string GrabCookie(ICommunicationContext context)
        {
            var cookieHeader = context.Request.GetHeader(HeaderNames.Cookie);
            var cookieVariables = SplitCookieHeader(cookieHeader);
            if (cookieVariables[SessionVarKey] == null)
                return String.Empty;

            return cookieVariables[SessionVarKey];
        }

        private NameValueCollection SplitCookieHeader(string cookieHeader)
        {
            var rtn = new NameValueCollection();
            if (cookieHeader == null)
                return rtn;
            var allCookieVariables = cookieHeader.Split(',');
            foreach (var var in allCookieVariables)
            {
                string[] split = var.Split(new char[] { '=' });
                if (string.IsNullOrEmpty(split[0]) != true) // if we actually have a key
                {
                    if (split.Length == 2)
                    {
                        rtn.Add(split[0], split[1]);
                    }
                }
            }

            return rtn;
        }
    }
}
