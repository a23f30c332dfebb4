/*
 * Holds one session's state: its id, a UTC expiry time that can be pushed forward, a key/value
 * store, and a SessionEnded event. The expiry is only compared against the clock when HasExpired
 * is called. The end event fires only when FireSessionEnded is called.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication
{
    public class Session : ISession
    {
        private readonly string _sessionId;
        private DateTime _expiresUtc;
        private event EventHandler _sessionEnded;
        private readonly IDictionary<string, object> _sessionValues = new Dictionary<string, object>();

        public Session(string sessionId, DateTime expiresUtc)
        {
            _sessionId = sessionId;
            Expires = expiresUtc;
        }

        public string Id
        {
            get { return _sessionId; }
        }

        public DateTime Expires
        {
            get { return _expiresUtc; }
            private set { _expiresUtc = value; }
        }

        public void RenewLease(DateTime newExpireUtc)
        {
            Expires = newExpireUtc;
        }

        public T TryGetValue<T>(string key, T defaultValue)
        {
            // The stored object is cast to T, so a value stored under a different type throws
            // InvalidCastException instead of returning defaultValue.
            return _sessionValues.ContainsKey(key) ? (T)_sessionValues[key] : defaultValue;
        }

        public void DeleteValue(string key)
        {
            if (_sessionValues.ContainsKey(key))
            {
                _sessionValues.Remove(key);
            }
        }

        public bool HasExpired()
        {
            // Strictly earlier than now, so a session whose expiry equals the current UTC time
            // still counts as live.
            return Expires < DateTime.UtcNow;
        }

        public void PutValue(string key, object value)
        {
            _sessionValues[key] = value;
        }

        public event EventHandler SessionEnded
        {
            add
            {
                _sessionEnded += value;
            }
            remove
            {
                _sessionEnded -= value;
            }
        }

        public void FireSessionEnded()
        {
            if (_sessionEnded != null)
                _sessionEnded(this, new EventArgs());
            // Handlers are dropped after firing, so a second call notifies no one.
            _sessionEnded = null;
        }
    }
}
