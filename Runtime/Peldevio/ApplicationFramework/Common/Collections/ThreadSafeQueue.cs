/*
 * Queue shared between threads through one private lock. Enqueue and Clear each take the lock
 * briefly. Lock returns a LockedQueue that enters the same monitor when it is built and holds it
 * until Dispose. While a caller holds it, Count, Contains, Dequeue and enumeration run with
 * Enqueue and Clear on other threads excluded. Dispose must be called on the thread that called
 * Lock, because Monitor.Exit requires the owning thread.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces.Collections;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public sealed class ThreadSafeQueue<T>
    {
        readonly Queue<T> _queue = new Queue<T>();
        readonly object _getLock = new object();

        public void Enqueue(T value)
        {
            lock (_getLock)
                _queue.Enqueue(value);
        }

        public void Clear()
        {
            lock (_getLock)
                _queue.Clear();
        }

        public ILockedQueue<T> Lock()
        {
            return new LockedQueue(this);
        }

        #region Nested Type: LockedQueue

        sealed class LockedQueue : ILockedQueue<T>
        {
            private readonly ThreadSafeQueue<T> _queue;

            internal LockedQueue(ThreadSafeQueue<T> threadSafeQueue)
            {
                _queue = threadSafeQueue;
                // The monitor is reentrant, so the thread holding this can still call Enqueue or
                // Clear on the same queue.
                Monitor.Enter(_queue._getLock);
            }

            ~LockedQueue()
            {
                // Passes false, so a finalizer never exits the monitor; a lock that is not
                // disposed stays held.
                Dispose(false);
            }

            public int Count
            {
                get { return _queue._queue.Count; }
            }

            public bool Contains(T value)
            {
                return _queue._queue.Contains(value);
            }

            public T Dequeue()
            {
                // Queue<T>.Dequeue throws InvalidOperationException when the queue is empty.
                return _queue._queue.Dequeue();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IEnumerator<T> GetEnumerator()
            {
                // The enumerator fails if the queue changes during enumeration.
                return _queue._queue.GetEnumerator();
            }

            public void Dispose()
            {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                    Monitor.Exit(_queue._getLock);
            }
        }

        #endregion
    }
}
