/*
 * Grants exclusive, time-limited scopes keyed by a scope id and notifies registered observers when
 * one opens and closes. RequestScope builds a Scope that tries to take the id through the static
 * ScopeManager; on success it starts a one-shot timer, runs the granted callback and notifies
 * matching observers. Disposal, explicit or by the timer, stops the timer, runs exit
 * notifications, then frees the id. Lock state is static, so it is shared by every ScopeServiceCF
 * instance, while each service keeps its own observers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utilities.Assertion;
using Core.Utilities.Utilities;
using Storage.Threading;
using Core.Utilities.Utilities;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public sealed class ScopeServiceCF : IScopeService
    {
        public ScopeServiceCF()
        {
            _registeredObservers = new List<IScopeObserver>();
        }

        /// <summary>
        /// Rejects an observer whose Id and ScopeId pair is already registered, returning false;
        /// otherwise adds it and returns true.
        /// </summary>
        bool IScopeService.RegisterObserver(IScopeObserver scopeObserver)
        {
            if (_registeredObservers.Any(x => x.Id == scopeObserver.Id && x.ScopeId == scopeObserver.ScopeId))
            {
                return false;
            }
            _registeredObservers.Add(scopeObserver);
            return true;
        }

        /// <summary>
        /// If the scope id is already held, the returned Scope is inert: the call neither waits nor
        /// throws, no callbacks run, and disposing it does nothing. The timeout is in milliseconds.
        /// </summary>
        public IDisposable RequestScope(string id,
            string scopeId,
            Action onScopeGranted = null,
            Action onScopeReleased = null,
            int timeout = 10000)
        {
            return new Scope(id,
                scopeId,
                _registeredObservers,
                timeout,
                onScopeGranted,
                onScopeReleased);
        }

        private sealed class Scope : IDisposable
        {
            private readonly string _ownerId;
            private readonly string _scopeId;
            /// <summary>
            /// This is the service's own list, not a copy, so observers registered after the scope
            /// opened still get the exit notification.
            /// </summary>
            private readonly IEnumerable<IScopeObserver> _observers;
            private readonly Action _onScopeGranted;
            private readonly Action _onScopeReleased;
            private readonly bool _invokeScopeReleased;
            private readonly System.Threading.Timer _timer;
            private readonly LazyCF<NonReentrantActionExecutor> _disposalHandler;

            public Scope(string ownerId,
                string scopeId,
                IEnumerable<IScopeObserver> observers,
                int timeout,
                Action onScopeGranted,
                Action onScopeReleased)
            {
                Assert.IsNotNullOrEmpty(ownerId, "ownerId");
                Assert.IsNotNullOrEmpty(scopeId, "scopeId");

                // Returning here leaves every field at its default, including _disposalHandler,
                // which is what makes Dispose a no-op for an ungranted scope.
                if (!TryLockScope(scopeId))
                {
                    return;
                }

                // Fires once after timeout milliseconds (period -1 disables repeats) and disposes
                // the scope, so a holder that never disposes still frees the id.
                _timer = new System.Threading.Timer(OnTimerElapsed, null, timeout, -1);
                _ownerId = ownerId;
                _scopeId = scopeId;
                _observers = observers;
                _onScopeGranted = onScopeGranted;
                _invokeScopeReleased = true;
                _onScopeReleased = onScopeReleased;
                // Both the holder's Dispose and the timer go through this executor wrapping
                // DisposeInternal.
                _disposalHandler = new LazyCF<NonReentrantActionExecutor>(CreateReentrantActionExecutor);
                
                NotifyScopeEntered();
            }

            private void OnTimerElapsed(object state)
            {
                Dispose();
            }

            private void NotifyScopeEntered()
            {
                if (_onScopeGranted != null)
                {
                    _onScopeGranted();
                }

                // Observers whose Id equals the owner's are skipped; only others on the same scope
                // id are told.
                NotifyObservers(x => x.OnScopeEntered(), x => x.Id != _ownerId);
            }
            private void NotifyScopeExited()
            {
                if (_onScopeReleased != null)
                {
                    _onScopeReleased();
                }

                NotifyObservers(x => x.OnScopeExited(), x => x.Id != _ownerId);
            }

            private void NotifyObservers(Action<IScopeObserver> action,
                Func<IScopeObserver, bool> filter)
            {
                // The matching observers are copied to an array before any action runs, so an
                // action that registers observers does not disturb this loop.
                var observers = _observers.Where(x => filter(x) && x.ScopeId == _scopeId).ToArray();

                for (var i = 0; i < observers.Length; i++)
                {
                    action(observers[i]);
                }
            }

            private static bool TryLockScope(string scopeId)
            {
                return ScopeManager.TryLockScope(scopeId);
            }

            private void UnlockScope()
            {
                ScopeManager.UnlockScope(_scopeId);
            }

            /// <summary>
            /// The timer is disposed first to cancel its pending expiry; UnlockScope sits in
            /// finally so the id is freed even if the released callback or an observer throws.
            /// </summary>
            private void DisposeInternal()
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                }

                if (_invokeScopeReleased)
                {
                    try
                    {
                        NotifyScopeExited();
                    }
                    finally
                    {
                        UnlockScope();
                    }
                }
            }

            public void Dispose()
            {
                if (_disposalHandler != null && _disposalHandler.Value != null)
                {
                    _disposalHandler.Value.Invoke();
                }
            }

            private NonReentrantActionExecutor CreateReentrantActionExecutor()
            {
                return new NonReentrantActionExecutor(DisposeInternal);
            }
        }


        /// <summary>
        /// Maps each scope id ever locked to whether it is currently held, always under
        /// _lockedScopeIds_lock; entries are never removed. Example: TryLockScope("a") adds a:true
        /// and returns true, a second call returns false, UnlockScope("a") sets a:false, and the
        /// next TryLockScope("a") returns true again.
        /// </summary>
        private static class ScopeManager
        {
            public static bool TryLockScope(string scopeId)
            {
                lock (_lockedScopeIds_lock)
                {
                    if (!_lockedScopeIds.ContainsKey(scopeId))
                    {
                        _lockedScopeIds.Add(scopeId, true);
                        return true;
                    }

                    if (_lockedScopeIds[scopeId])
                    {
                        return false;
                    }

                    _lockedScopeIds[scopeId] = true;
                    return true;
                }
            }

            public static void UnlockScope(string scopeId)
            {
                lock (_lockedScopeIds_lock)
                {
                    // Unlocking an id that was never locked does nothing.
                    if (_lockedScopeIds.ContainsKey(scopeId))
                    {
                        _lockedScopeIds[scopeId] = false;
                    }
                }
            }

            private static readonly IDictionary<string, bool> _lockedScopeIds = new Dictionary<string, bool>();
            private static readonly object _lockedScopeIds_lock = new object();
        }

        private readonly IList<IScopeObserver> _registeredObservers;
    }
}
