/*
 * Keeps the table of live sessions in memory and caps it at the configured maximum. Every start or
 * lookup first sweeps out expired sessions and fires their end events, all under one lock. A
 * session's lease becomes now plus the timeout when it is created, and again on each successful
 * lookup. That makes access the only thing that keeps a session alive. When the table is full,
 * StartNewSession returns null, so callers must handle a refused session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication
{
    public class SessionManager : ISessionManager
    {
        private readonly TimeSpan _sessionTimeout;
        private readonly IDictionary<string, ISession> _currentSessions = new Dictionary<string, ISession>();
        private readonly object _syncRoot = new object();
        private readonly int maxSession;
        private static readonly ILog Log = LogManager.GetLogger(typeof(SessionManager));
        /// <summary>
        /// Shared by all instances; ids come from a cryptographic generator rather than a sequence,
        /// so they cannot be predicted from earlier ones.
        /// </summary>
        private static readonly RandomNumberGenerator SessionIdGenerator = RandomNumberGenerator.Create();

        public SessionManager() :
            this(TimeSpan.FromMinutes(5))
        {
        }

        /// <summary>
        /// Reads the session cap from the web server config service in the service container. The
        /// public default constructor lands here with a five-minute timeout.
        /// </summary>
        private SessionManager(TimeSpan sessionTimeout) :
            this(ServiceContainerCF.GetServiceSafe<IWebServerConfigService>(), sessionTimeout)
        {

        }

        public SessionManager(IWebServerConfigService webServerConfigService, TimeSpan sessionTimeout)
        {
            maxSession = webServerConfigService.MaxSessions;
            _sessionTimeout = sessionTimeout;
        }

        public ISession StartNewSession()
        {
            DateTime now = DateTime.UtcNow;
            DateTime expireTime = now.Add(_sessionTimeout);
            lock (_syncRoot)
            {
                // Sweeping before the capacity check lets expired sessions free slots, so a full
                // table of stale sessions does not block new ones.
                ClearExpiredSessions();
                if (_currentSessions.Count >= maxSession)
                {
                    Log.Debug(string.Format("_currentSessions.Count>={0}", maxSession));
                    return null;
                }
                string uniqueCode;
                ISession session;
                uniqueCode = CreateSessionId();

                session = new Session(uniqueCode, expireTime);
                _currentSessions.Add(session.Id, session);
                // Only the first three characters of the id are logged, followed by a fixed mask.
                Log.Debug(string.Format("create new session:{0}, _currentSessions.Count:{1}", uniqueCode.Substring(0, 3) + "*******", _currentSessions.Count));
                return session;
            }
        }

        public ISession GetSessionAndRenewLease(string sessionId)
        {
            lock (_syncRoot)
            {
                ClearExpiredSessions();
                // Dictionary lookup throws ArgumentNullException for a null id. An unknown or
                // just-expired id yields null after the sweep.
                if (_currentSessions.ContainsKey(sessionId))
                {
                    ISession session = _currentSessions[sessionId];
                    DateTime now = DateTime.UtcNow;

                    session.RenewLease(now.Add(_sessionTimeout));

                    return session;
                }
            }

            return null;
        }

        private static string CreateSessionId()
        {
            byte[] bytes = new byte[16];
            SessionIdGenerator.GetBytes(bytes);
            // 16 random bytes become 32 lowercase hex characters, e.g. bytes 0A 1B become "0a1b".
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }

        private bool IsExpired(string key)
        {
            return _currentSessions[key].HasExpired();
        }

        /// <summary>
        /// Must run under _syncRoot; both callers hold it. End events fire while the lock is held,
        /// so handlers run inside it.
        /// </summary>
        private void ClearExpiredSessions()
        {
            // Ids are copied into a list first because removing keys while enumerating the
            // dictionary would throw.
            List<string> sessionIdsToRemove = _currentSessions.Keys.Where(IsExpired).ToList();

            foreach (string sessionId in sessionIdsToRemove)
            {
                ISession session = _currentSessions[sessionId];
                _currentSessions.Remove(sessionId);
                session.FireSessionEnded();
                Log.Debug(string.Format("ClearExpiredSessions:{0}, _currentSessions.Count:{1}", sessionId, _currentSessions.Count));
            }
        }
    }
}
