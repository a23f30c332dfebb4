using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Threading
{
    /// <summary>
    /// A type holding a action acting before locking a scope and after releasing scope.
    /// </summary>
    public class ThreadPriorityObserverActionPair
    {
        private ThreadPriority m_PreviousThreadPriority;

        /// <summary>
        /// A action acting before locking a scope.
        /// </summary>
        public Action OnScopeEntered 
        {
            get
            {
                return () =>
                {
                    m_PreviousThreadPriority = Thread.CurrentThread.Priority;
                    Thread.CurrentThread.Priority = ThreadPriority.Highest;
                };
            }
        }

        /// <summary>
        /// A action acting after releasing a scope.
        /// </summary>
        public Action OnScopeExited
        {
            get
            {
                return () =>
                {
                    Thread.CurrentThread.Priority = m_PreviousThreadPriority;
                };
            }
        }
    }
}
