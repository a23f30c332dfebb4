using System;

namespace Storage.Threading
{
    /// <summary>
    /// Scope service for storage scope locking/permitting.
    /// <remarks>
    /// In Storage scopes, operations are locked to scopes to maintain functionality and high performance.
    /// A scope consist of an id and a scope name.
    /// Clients wanting to enter the scope, should observer the scope id. When a scope is granted, the observer receive a notification (through the IScopeObserver itnerface)
    /// and can operate on the storage. When the scope is released, the observers in the scopes are notified of exit and should stop operating.
    /// When a request is received, the scope is handled as follows:
    /// - if the OnScopeTimeout is elapsed for a previous request, the scope is released. Unlocked is returned when there is no other scope yet. If there is already another scope active, unlocked is returned with a warning.
    /// - the request scope is checked to be empty or of the same scope name as the request, where the originator is equal to the current scope request.
    ///   if not identical an invalid scope shortly happens, where it will try to take ownership until the current scope is replaced by the new scope. New requests are queued until it succeeded, with a maximum of 10 seconds.
    /// - all clients observing the scope, are informed of a scope granted, via IScopeObserver.
    /// - all clients will block their caller until their OnScopeGranted  Action has returned. Recursive operations are allowed.
    /// At time of release by the owner of the scope,
    /// - all clients are informed of success or error and will unblock their caller.
    /// - At time of release, it the OnScopeReleased Action is called. Note that other observers are already released from their waiting duty.
    /// - all clients observing the scope, are informed of scope exit, via IScopeObserver.
    /// 
    /// Why this does not work... the DataSource -does- have a locking mechanism in it. But this storage performs operations based upon retrieved items.
    /// When a scope has an pending update from one of the items of type A and type B, causing a cascading invalidation of caches, this should be done when
    /// no other threads are operating using the state of the cache. Unless there is no cache present in both type A and type B, update cannot be done önce no other selects are performed.
    /// An alternative is to rebuild the cache again when the cache is broken...(rebuilds). In this way.. the caches of other parts do not need to be flushed. Which is generally the best, except that this will result in multiple rebuilds..
    /// which may cause some timeout/performance penalty.
    /// Additionally several parts already try to bypass locking with each other, introducing race conditions.</remarks>
    /// </summary>
    public interface IScopeService
    {
        /// <summary>
        /// Register a scope observer, informing a client of entering and exiting the scope.
        /// </summary>
        /// <param name="scopeObserver">the scope observer</param>
        /// <returns>registered or not. Fails when another scope specific observer is already registered.</returns>
        bool RegisterObserver(IScopeObserver scopeObserver);

        /// <summary>
        /// Request a scope, thus locking it for other requests by that scope name. OnScopeRequest is fired when the scope is ready. onOnScopeRelease is fired when released.
        /// </summary>
        /// <param name="id">the storage id</param>
        /// <param name="scopeId">the id of the client requesting the scope</param>
        /// <param name="onScopeGranted">action when scope is granted on same thread .. (action should be handled a.s.a.p.)</param>
        /// <param name="onScopeReleased">action when scope is released on same thread .. (action should be handled a.s.a.p.)</param>
        /// <param name="timeout">timeout before releasing the scope</param>
        /// <returns>the IDisposable which can be used after ScopeRequested is invoked. Disposing the scope speeds up release timing of the scope, without using timeout. When there is no scope possible null is returned.</returns>
        IDisposable RequestScope(string id, string scopeId, Action onScopeGranted = null, Action onScopeReleased = null, int timeout = 10000);
    }
}
