using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Notifications
{
    /// <summary>
    /// Async version of <see cref="System.Threading.ManualResetEvent"/>
    /// </summary>
    public sealed class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<object> m_tcs = new TaskCompletionSource<object>();

        /// <summary>
        /// Waits the async.
        /// </summary>
        public Task WaitAsync()
        {
            return m_tcs.Task;
        }

        /// <summary>
        /// Sets this instance.
        /// </summary>
        public void Set()
        {
            var tcs = m_tcs;
            Task.Run(() => tcs.TrySetResult(null));
        }

        /// <summary>
        /// Resets this instance. 
        /// </summary>
        public void Reset()
        {
            while (true)
            {
                var tcs = m_tcs;
                if (!tcs.Task.IsCompleted ||
                    Interlocked.CompareExchange(ref m_tcs, new TaskCompletionSource<object>(), tcs) == tcs)
                {
                    return;
                }
            }
        }
    }
}
