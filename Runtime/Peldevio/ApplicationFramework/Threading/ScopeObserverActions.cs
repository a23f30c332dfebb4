using System;

using Peldevio.ApplicationFramework.Common.Interface;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Threading
{
    /// <summary>
    /// A factory class for wrapping two actions to implement <see cref="IScopeObserver"/> interface.
    /// </summary>
    public sealed class ScopeObserverActions : IScopeObserver
    {
        #region Private Fields

        private readonly Action m_ScopeEnteredAction;

        private readonly Action m_ScopeExitedAction;

        private readonly string m_RequesterId;

        private readonly string m_ScopeId;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeObserverActions"/> class.
        /// </summary>
        /// <param name="requesterId">The identifier of scope requester.</param>
        /// <param name="scopeId">The identifier of the scope to enter the enclosing block.</param>
        /// <param name="onScopeEntered">The callback action that is invoked when the scope is entered.</param>
        /// <param name="onScopeExited">The callback action that is invoked when the scope is exited.</param>
        /// <exception cref="ArgumentException"><paramref name="requesterId"/> is empty string.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="scopeId"/> or <paramref name="onScopeEntered"/> is null reference.</exception>
        public ScopeObserverActions(string requesterId, string scopeId, Action onScopeEntered, Action onScopeExited)
        {
            Assert.IsNotNullOrEmpty(requesterId, LoggingConstants.ArgumentEmptyString);
            Assert.IsNotNull(scopeId, LoggingConstants.ArgumentNull);
            Assert.IsNotNull(onScopeEntered, LoggingConstants.ArgumentNull);

            m_RequesterId = requesterId;
            m_ScopeId = scopeId;
            m_ScopeEnteredAction = onScopeEntered;
            m_ScopeExitedAction = onScopeExited;
        }

        #endregion Constructors

        #region IScopeObserver Members

        void IScopeObserver.OnScopeEntered()
        {
            m_ScopeEnteredAction();
        }
        
        void IScopeObserver.OnScopeExited()
        {
            m_ScopeExitedAction();
        }

        string IScopeObserver.Id
        {
            get { return m_RequesterId; }
        }

        string IScopeObserver.ScopeId
        {
            get { return m_ScopeId; }
        }

        #endregion IScopeObserver Members
    }
}
