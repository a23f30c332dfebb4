namespace Storage.Threading
{
    /// <summary>
    /// Observer for client doing Storage operation, handling
    /// locking and unlocking while in a scope
    /// </summary>
    public interface IScopeObserver
    {
        /// <summary>
        /// Entering the scope, where lock is permitted by the scope service.
        /// </summary>
        void OnScopeEntered();

        /// <summary>
        /// Exiting the scope, where lock is permitted by the scope service.
        /// </summary>
        void OnScopeExited();


        /// <summary>
        /// Scope id which the observer is observing.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The current scopeId when invoking OnScopeEntered and OnScopeExit.
        /// </summary>;
        string ScopeId { get; }
    }
}
