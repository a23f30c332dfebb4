namespace Peldevio.ApplicationFramework.Threading
{
    using System;

    /// <summary>
    /// Service that managers the scopes.
    /// </summary>
    public interface IScopeService
    {
        /// <summary>
        /// Register an observer object to indicate that the object is going to 
        /// involve the specific scope.
        /// </summary>
        /// <param name="scopeObserver">
        /// The observer object that contains the information about the scope that
        /// it's going to join in.
        /// </param>
        /// <returns>
        /// Indication whether the observer object is registered successfully.
        /// </returns>
        bool RegisterObserver(IScopeObserver scopeObserver);

        /// <summary>
        /// Wrapper method to request a scope. Only after the scope is acquired, the action "onScopeGraned" 
        /// will be executed. A scope can be requested only when all the observers of the same scope 
        /// state they're ready to leave the scope.
        /// 
        /// </summary>
        /// <param name="id">Observer ID</param>
        /// <param name="scopeId">Scope ID</param>
        /// <param name="onScopeGranted">Action to execute when scope acquired</param>
        /// <param name="onScopeReleased">Action to execute when scope released</param>
        /// <param name="timeout">Timeout when scope acquire failed. -1 is meaningless in here.</param>
        /// <returns>An object to manage the lifetime of the scope. The scope is automatically relased after the disposable
        /// object is disposed.</returns>
        IDisposable RequestScope(string id, string scopeId, Action onScopeGranted = null, Action onScopeReleased = null, int timeout = 10000);
    }
}
