/*
 * Supplies actions that raise the current thread to AboveNormal priority and later restore the
 * priority it had before.
 */
using System;
using System.Threading;
using Storage.Threading;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public class ThreadPriorityObserverActionPair
    {
        private ThreadPriority _originalPriority;

        public Action OnScopeEntered
        {
            get
            {
                return () =>
                {
                    // Both actions share this saved value, so exit restores the priority saved by
                    // the latest entry onto whatever thread runs it.
                    _originalPriority = Thread.CurrentThread.Priority;
                    Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
                };
            }
        }

        public Action OnScopeExited
        {
            get
            {
                return () =>
                {
                    Thread.CurrentThread.Priority = _originalPriority;
                };
            }
        }
    }
}
