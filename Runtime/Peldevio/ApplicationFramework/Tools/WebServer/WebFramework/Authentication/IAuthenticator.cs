/*
 * Authenticator contract: it is set up once from the route table, then checks each request context
 * and may change that context.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication
{
    public interface IAuthenticator
    {
        void Initialize(RouteTable routes);
        bool IsAuthenticatedWithSideEffects(ICommunicationContext context);
    }
}
