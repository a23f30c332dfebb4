using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

using log4net;
using Peldevio.ApplicationFramework.Common.Interface;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Threading
{

    /// <summary>
    /// A factory class implementing <see cref="IScopeService"/> for CE platform.
    /// </summary>
    public sealed class ScopeServiceCF : IScopeService
    {
        #region Private Fields

        private readonly IList<IScopeObserver> m_Observers;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeServiceCF"/> class.
        /// </summary>
        public ScopeServiceCF()
        {
            // Initialize the observer list.
            m_Observers = new List<IScopeObserver>();
        }

        #endregion Constructors

        #region Utility classes

        /// <summary>
        /// A class operating a static flag whether a scope is already owned or not.
        /// </summary>
        private static class ScopeRegistry
        {

            #region Private Fields

            // lock object for the ownership dictionary.
            private static readonly object s_Lock = new object();

            // a dictionary to flag whether a scope is already owned or not.
            private static readonly IDictionary<string, bool> s_ScopeObserverOwnershipFlags = new Dictionary<string, bool>();

            #endregion

            public static bool TryAcquire(string ownerId)
            {
                lock (s_Lock)
                {
                    if (s_ScopeObserverOwnershipFlags.ContainsKey(ownerId))
                    {
                        if (s_ScopeObserverOwnershipFlags[ownerId])
                        {
                            return false;
                        }
                        else
                        {
                            s_ScopeObserverOwnershipFlags[ownerId] = true;
                            return true;
                        }
                    }
                    else
                    {
                        s_ScopeObserverOwnershipFlags.Add(ownerId, true);
                        return true;
                    }
                }

            }

            public static void Release(string ownerId)
            {
                lock (s_Lock)
                {
                    if (s_ScopeObserverOwnershipFlags.ContainsKey(ownerId))
                    {
                        s_ScopeObserverOwnershipFlags[ownerId] = false;
                    }
                }
            }
        }

        #endregion

        #region IScopeService Members

        /// <summary>
        /// Registers the specified observer to receive the scope event, which is equivalent to
        /// a combination of <see cref="IScopeObserver.Id"/> and <see cref="IScopeObserver.ScopeId"/>.
        /// </summary>
        /// <param name="scopeObserver">The instance of the observer to register.</param>
        /// <returns>
        /// <see langword="true" /> if the observer is registerd successfully;
        /// otherwise, <see langword="false" /> that indicates the duplicated combination
        /// of <see cref="IScopeObserver.Id"/> and <see cref="IScopeObserver.ScopeId"/> already exists.
        /// </returns>
        bool IScopeService.RegisterObserver(IScopeObserver scopeObserver) 
        {
            if (m_Observers.Any(o => o.Id == scopeObserver.Id && o.ScopeId == scopeObserver.ScopeId)) 
            {
                return false;
            }
            else 
            {
                m_Observers.Add(scopeObserver);
                return true;
            }
        }
        
        /// <summary>
        /// Requests to get the exclusive ownership of a scope specified by <paramref name="scopeId"/> parameter.
        /// </summary>
        /// <param name="id">A <see cref="string"/> value of a requeter required the scope. The value should be unique
        /// every instance of the class implementing <see cref="IScopeService"/> interface.</param>
        /// <param name="scopeId">A <see cref="string"/> value of a scope required by a enclosing block.</param>
        /// <param name="onScopeGranted">An action to be invoked when the scope is granted.</param>
        /// <param name="onScopeReleased">An action to be invoked when the scope is released.</param>
        /// <param name="timeout">A <see cref="int"/> value of timeout period in millisecond
        /// to release automatically a scope before a natural exit of the enclosing block.</param>
        /// <returns>An <see cref="IDisposable"/> object to exit the enclosed scope
        /// when it is disposed.</returns>
        public IDisposable RequestScope(
            string id,
            string scopeId,
            Action onScopeGranted = null,
            Action onScopeReleased = null,
            int timeout = 10000)
        {
            return new ScopeRequest(id, scopeId, m_Observers, timeout, onScopeGranted, onScopeReleased);
        }

        #endregion

        #region ScopeRequest

        private sealed class ScopeRequest : IDisposable
        {
            private readonly string m_OwnerId;
            private readonly string m_ScopeId;
            private readonly IEnumerable<IScopeObserver> m_Observers;
            private readonly Action m_OnScopeGranted;
            private readonly Action m_OnScopeReleased;
            private readonly bool m_KeepWatchdogTimer;
            private readonly Timer m_WatchdogTimer;
            private readonly LazyCF<NonReentrantActionExecutor> m_ScopeReleaseExecutor;

            [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "ScopeId"),
             SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "OwnerId")]
            public ScopeRequest(string ownerId, string scopeId, IEnumerable<IScopeObserver> observers, int timeout, Action onScopeGranted, Action onScopeReleased)
            {
                Assert.IsNotNullOrEmpty(ownerId, LoggingConstants.ArgumentEmptyString);
                Assert.IsNotNullOrEmpty(scopeId, LoggingConstants.ArgumentEmptyString);

                // If the scope is already owned, the request has no effect.
                if (!TryGetOwnershipIfReleased(scopeId))
                {
                    return;
                }

                // Retain reference to the watchdog timer in an instance field to prevent it being garbage collected.
                m_WatchdogTimer = new Timer(this.TimeoutCallback, null, timeout, Timeout.Infinite);

                this.m_OwnerId = ownerId;
                this.m_ScopeId = scopeId;
                this.m_Observers = observers;
                this.m_OnScopeGranted = onScopeGranted;
                this.m_OnScopeReleased = onScopeReleased;
                this.m_KeepWatchdogTimer = true;
                this.m_ScopeReleaseExecutor = new LazyCF<NonReentrantActionExecutor>(this.CreateScopeReleaseExecutor);

                this.InvokeOnRequired(this.m_OnScopeGranted);
            }

            private void TimeoutCallback(object state)
            {
                this.Dispose();
            }

            #region Invoke Method Actions To Lock A Scope

            private void InvokeOnRequired(Action perform)
            {
                // NOTE: if and only if the unhandled exception occurres, it terminates the whole process.
                if (perform != null)
                {
                    perform();
                }

                // Invoke observer's callbacks.
                this.BroadcastToObservers((observer) => observer.OnScopeEntered(), (observer) => observer.Id != this.m_OwnerId);
            }

            #endregion
            
            #region Invoke Method Actions To Release A Scope

            private void InvokeOnExited(Action cleanup)
            {
                // NOTE: if and only if the unhandled exception occurres, it terminates the whole process.
                if (cleanup != null)
                {
                    cleanup();
                }

                // Invoke observer's callbacks.
                this.BroadcastToObservers((observer) => observer.OnScopeExited(), (observer) => observer.Id != this.m_OwnerId);
            }
            #endregion

            #region Boradcasting

            private void BroadcastToObservers(Action<IScopeObserver> perform, Func<IScopeObserver, bool> filter)
            {
                foreach (IScopeObserver observer in (from o in this.m_Observers where filter(o) && o.ScopeId == this.m_ScopeId select o).ToArray())
                {
                    perform(observer);
                }
            }
            #endregion

            private static bool TryGetOwnershipIfReleased(string ownerId)
            {
                return ScopeRegistry.TryAcquire(ownerId);
            }

            private void ReleaseOwnershipForScopeObserver()
            {
                ScopeRegistry.Release(this.m_ScopeId);
            }
            private void ReleaseScope()
            {
                if (this.m_WatchdogTimer != null)
                {
                    this.m_WatchdogTimer.Dispose();
                }

                if (this.m_KeepWatchdogTimer)
                {
                    try
                    {
                        this.InvokeOnExited(this.m_OnScopeReleased);
                    }
                    finally
                    {
                        this.ReleaseOwnershipForScopeObserver();
                    }
                }
            }

            [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_WatchdogTimer")]
            public void Dispose()
            {
                if (this.m_ScopeReleaseExecutor != null && this.m_ScopeReleaseExecutor.Value != null)
                {
                    this.m_ScopeReleaseExecutor.Value.Invoke();
                }
            }

            private NonReentrantActionExecutor CreateScopeReleaseExecutor()
            {
                return new NonReentrantActionExecutor(this.ReleaseScope);
            }
        }

        #endregion

    }
}
