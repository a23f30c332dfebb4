/*
 * Server-side session contract: an id, an expiry that can be pushed forward, a key-value store
 * whose typed lookup falls back to a default, and an end event raised on demand.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication
{
    public interface ISession
    {
        string Id { get; }
        DateTime Expires { get; }

        void RenewLease(DateTime newExpireUtc);
        void PutValue(string key, object value);
        T TryGetValue<T>(string key, T defaultValue);
        void DeleteValue(string key);
        bool HasExpired();
        event EventHandler SessionEnded;
        void FireSessionEnded();
    }
}
