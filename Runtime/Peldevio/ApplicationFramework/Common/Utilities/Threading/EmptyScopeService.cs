namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    using System;

    using global::Storage.Threading;

    /// <summary>
    /// Empty scope service simulates scope locking, meaning that every scope request will err
    /// on the savy side and assume conflicts. This leads to most of the time inconsistencies, since
    /// screens will be removed from caches and fogotton entirely due to locked scopes.
    /// The implementation of this service provides a fieldbus/storage independant scope locking mechanism.
    /// </summary>
    public class EmptyScopeService : IScopeService
    {
        /// <summary>
        /// Registers an observer. But since there are no scopes created, this will be ignored totally.
        /// </summary>
        /// <param name="scopeObserver">observer to be registered</param>
        /// <returns>always returns success</returns>
        public bool RegisterObserver(IScopeObserver scopeObserver)
        {
            return true;
        }

        public IDisposable RequestScope(string id, string scopeId, Action onScopeGranted = null, Action onScopeReleased = null, int timeout = 10000)
        {
            return new EmptyScope();
        }

        /// <summary>
        /// Scope without any effect.
        /// </summary>
        /// <remarks>
        /// In this case there is nothing to dispose since the the functions with side effects
        /// do not have any effect.
        /// </remarks>
        private class EmptyScope : IDisposable
        {
            /// <summary>
            /// Does absolutely nothing.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
