/*
 * Creates sessions and finds existing ones by id; each lookup also extends the session's lease.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication
{
    public interface ISessionManager
    {
        ISession StartNewSession();
        ISession GetSessionAndRenewLease(string sessionId);
    }
}
