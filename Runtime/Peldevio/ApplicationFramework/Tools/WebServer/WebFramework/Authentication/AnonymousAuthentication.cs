/*
 * Authenticator that admits every request: it registers no routes during initialization and
 * reports each context as authenticated without touching it.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication
{
    public class AnonymousAuthentication : IAuthenticator
    {
        public void Initialize(RouteTable routes)
        {
        }

        public bool IsAuthenticatedWithSideEffects(ICommunicationContext context)
        {
            return true;
        }
    }
}
