namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    using System;

    using global::Core.Utilities.Assertion;
    using global::Storage.Threading;

    /// <summary>
    /// ScopeObserverActions is a concrete implementation of <see cref="IScopeObserver"/>. It provides a fixed
    /// unique identificate and as actions is calls invokes the actions passed at construction.
    /// </summary>
    public sealed class ScopeObserverActions : IScopeObserver
    {
        private readonly Action onScopeEntered;
        private readonly Action onScopeExited;
        private readonly string requesterId;
        private readonly string scopeId;

        public ScopeObserverActions(string requesterId, string scopeId, Action onScopeEntered, Action onScopeExited)
        {
            Assert.IsNotNullOrEmpty(requesterId, "A requesterId is required.");
            Assert.IsNotNull(scopeId, "The scope to observe is required.");
            Assert.IsNotNull(onScopeEntered, "The scope to observe is required.");
            this.scopeId = scopeId;
            this.onScopeEntered = onScopeEntered;
            this.onScopeExited = onScopeExited;
            this.requesterId = requesterId;
        }

        void IScopeObserver.OnScopeEntered()
        {
            onScopeEntered();
        }

        void IScopeObserver.OnScopeExited()
        {
            onScopeExited();
        }

        /// <summary>
        /// Gets an id(<see cref="IScopeObserver.Id"/>.
        /// </summary>
        string IScopeObserver.Id
        {
            get { return this.requesterId; }
        }

        /// <summary>
        /// Gets the scope to observe (<see cref="IScopeObserver.ScopeId"/>).
        /// </summary>
        string IScopeObserver.ScopeId
        {
            get { return this.scopeId; }
        }
    }
}
