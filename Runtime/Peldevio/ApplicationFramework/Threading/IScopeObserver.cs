namespace Peldevio.ApplicationFramework.Threading
{
    using System;

    /// <summary>
    /// Observer who concerns the scope.
    /// </summary>
    public interface IScopeObserver
    {
        /// <summary>
        /// Action to execute when it's time to enter the scope.
        /// </summary>
        void OnScopeEntered();

        /// <summary>
        /// Action to execute when it's time to exit the scope.
        /// </summary>
        void OnScopeExited();

        /// <summary>
        /// Gets the observer object's identification.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the scope that the observer object concerns.
        /// Examples of scope: "ThreadPriorityScope", "PlayModeScope" 
        /// </summary>
        string ScopeId { get; }
    }
}
