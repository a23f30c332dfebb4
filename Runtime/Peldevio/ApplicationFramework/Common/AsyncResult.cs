using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Common
{
    public class AsyncResult<TResult> : AsyncResultNoResult
    {
        private TResult _result;

        #region Constructor
        public AsyncResult(AsyncCallback asyncCallback, Object state)
            : base(asyncCallback, state)
        {
        }
        #endregion

        #region New functionality
        public void SetAsCompleted(TResult result, bool completedSynchronously)
        {
            // Save the asynchronous operation's result
            _result = result;

            // Tell the base class that the operation completed successfully (no exception)
            base.SetAsCompleted(null, completedSynchronously);
        }

        public new TResult EndInvoke()
        {
            base.EndInvoke();  // Wait until operation has completed 
            return _result;    // Return the result (if above didn't throw)
        }
        #endregion
    }

    public class AsyncResultNoResult : IAsyncResult
    {
        private readonly AsyncCallback m_AsyncCallback;
        private readonly Object m_AsyncState;

        private const Int32 c_Pending = 0;
        private const Int32 c_CompletedSynchronously = 1;
        private const Int32 c_CompletedAsynchronously = 2;
        private Int32 m_CompletedState = c_Pending;

        private ManualResetEvent m_AsyncWaitHandle;
        private Exception m_exception;

        #region Construction.

        public AsyncResultNoResult(AsyncCallback asyncCallback, Object state)
        {
            m_AsyncCallback = asyncCallback;
            m_AsyncState = state;
        }

        #endregion Construction.

        /// <summary>
        /// Call this version of SetAsCompleted when the asynchronous operation completes so that all of the
        /// infrastructure can be set properly and any blocked threads are unblocked.
        /// This version is for when the caller wants to provide an exception to the EndXxx method.
        /// </summary>
        /// <param name="exception">This method is passed to the caller's AsyncCallback.</param>
        /// <param name="completedSynchronously">This method specifies whether the asynchronous operation completed synchronously or asynchronously.</param>
        public void SetAsCompleted(Exception exception, Boolean completedSynchronously)
        {
            // Save the asynchronous operation's exception
            m_exception = exception;

            // If operation completed synchronously, set Int32 _CompletedState field to CompletedSynchronously.
            // Otherwise, set _CompletedState to CompletedAsynchronously.
            if (Interlocked.Exchange(ref m_CompletedState,
                (completedSynchronously ? c_CompletedSynchronously : c_CompletedAsynchronously)) != c_Pending)
            {
                throw new InvalidOperationException("You can set a result only once");
            }

            // If the event exists, set it to tell any threads blocked on EndXxx to wake up
            if (m_AsyncWaitHandle != null)
            {
                m_AsyncWaitHandle.Set();
            }

            // If a callback method was set, call it
            if (m_AsyncCallback != null)
            {
                m_AsyncCallback(this);
            }
        }

        public void EndInvoke()
        {
            // This method assumes that only 1 thread calls EndInvoke for this object
            if (!IsCompleted)
            {
                // If the operation isn't done, wait for it
                AsyncWaitHandle.WaitOne();
                AsyncWaitHandle.Close();
                m_AsyncWaitHandle = null;  // Allow early GC
            }
            // If an exception was caused, throw it.
            if (m_exception != null)
            {
                throw m_exception;
            }
        }

        /// <summary>Implementation of the IAsyncResult interface's members.</summary>
        public object AsyncState { get { return m_AsyncState; } }

        public Boolean CompletedSynchronously
        {
            get { return m_CompletedState == c_CompletedSynchronously; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                if (m_AsyncWaitHandle == null)
                {
                    Boolean done = IsCompleted;
                    ManualResetEvent mre = new ManualResetEvent(done);
                    if (Interlocked.CompareExchange(ref m_AsyncWaitHandle, mre, null) != null)
                    {
                        // Another thread created this object's event; dispose the event we just created
                        mre.Close();
                    }
                    else
                    {
                        if (!done && IsCompleted)
                        {
                            // If the operation wasn't done when we created  the event but now it is done, set the event
                            m_AsyncWaitHandle.Set();
                        }
                    }
                }
                // This code will work correctly in either circumstance (because 
                // this continuation augments, but does not take away from, the other)
                return m_AsyncWaitHandle;
            }
        }
        public Boolean IsCompleted { get { return m_CompletedState != c_Pending; } }
    }
}
