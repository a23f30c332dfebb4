/*
 * Runs queued tasks on an ExtendedThreadPool, with at most a set number running at once. Schedule
 * enqueues a task and then tries to start one. Each finished task frees its slot and tries to
 * start the next one, so the queue drains in FIFO order. Two locks guard the shared state:
 * threadCountLock for the running count and myLockObject for the queue. They are always taken in
 * that order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public class ThreadPoolTaskScheduler : ITaskScheduler
    {
        #region Private Members

        /// <summary>
        /// This is the cap on tasks handed to the pool and not yet finished. The default
        /// constructor uses Int32.MaxValue, which in effect means no cap.
        /// </summary>
        private readonly int maximumConcurrencyLevel;
        private readonly Queue<ITask> tasks = new Queue<ITask>();
        private readonly object myLockObject = new object ();
        private readonly object threadCountLock = new object ();
        private readonly ExtendedThreadPool threadPool;
        private readonly ThreadPriority threadPriority;

        #endregion

        #region Constructors

        public ThreadPoolTaskScheduler() :
            this (Int32.MaxValue)
        {
        }

        public ThreadPoolTaskScheduler(int maxConcurrency) :
            this(maxConcurrency, new ExtendedThreadPool(), ThreadPriority.Normal)
        {
        }

        public ThreadPoolTaskScheduler(ThreadPriority priority) :
            this(Int32.MaxValue, new ExtendedThreadPool(), priority)
        {
        }

        public ThreadPoolTaskScheduler(int maxConcurrency, ExtendedThreadPool threadPool) :
            this(maxConcurrency, threadPool, ThreadPriority.Normal)
        {
        }

        public ThreadPoolTaskScheduler(int maxConcurrency, ThreadPriority priority) :
            this(maxConcurrency, new ExtendedThreadPool(), priority)
        {
        }

        public ThreadPoolTaskScheduler(int maxConcurrency, ExtendedThreadPool threadPool, ThreadPriority priority)
        {
            // A cap of zero or less would mean no task could ever start, so it is rejected.
            if (maxConcurrency < 1)
            {
                throw new ArgumentException(Texts.ErrorConcurrencyLessThanOne,
                    Texts.ErrorSchedulerCapacityLessThanOne);
            }

            this.maximumConcurrencyLevel = maxConcurrency;
            this.threadPool = threadPool;
            this.threadPriority = priority;
        }

        #endregion

        #region Properties

        private static ITaskScheduler current;

        public static ITaskScheduler Current
        {
            get
            {
                // The default scheduler is built on the first read and reused afterwards. It has
                // no concurrency cap and runs at normal priority.
                current = current ?? new ThreadPoolTaskScheduler();

                return current;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This counts tasks dequeued and passed to the pool that have not finished. It is changed
        /// only under threadCountLock.
        /// </summary>
        private int runningThreadsCount = 0;

        public void Schedule(Interfaces.ITask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException(Texts.ErrorNullTask);
            }

            lock (myLockObject)
            {
                tasks.Enqueue(task);
            }

            // The task may stay queued if the cap is reached. It is then started later by a
            // finishing task's call to TryExecuteNextThread.
            TryExecuteNextThread();
        }

        private void TryExecuteNextThread()
        {
            Interfaces.ITask task;
            lock (threadCountLock)
            {
                // For example, with a cap of 2 and two tasks running, a third task stays queued.
                // When one of the two finishes, the count falls to 1 and the queued task is
                // dequeued.
                if (runningThreadsCount >= maximumConcurrencyLevel)
                    return;

                lock (myLockObject)
                {
                    if (tasks.Count == 0)
                        return;
                    task = tasks.Dequeue();
                }
                // The slot is claimed under the lock before handing the task off. This stops
                // concurrent callers from starting more tasks than the cap allows.
                runningThreadsCount++;
            }

            // The task is queued to the pool outside both locks, so the pool call does not hold up
            // Schedule or the finishing tasks.
            threadPool.QueueUserWorkItem(task, ExecuteTask);
        }

        private void ExecuteTask(Interfaces.ITask task)
        {
            try
            {
                // The scheduler's priority applies only while this task runs. The finally block
                // resets it to Normal.
                Thread.CurrentThread.Priority = threadPriority;
                InternalExecute(task);
            }
            finally
            {
                lock (threadCountLock)
                {
                    // This is done in finally so that a task that throws still frees its slot.
                    // Otherwise the cap would shrink for good.
                    runningThreadsCount--;
                }

                Thread.CurrentThread.Priority = ThreadPriority.Normal;

                // Freeing a slot is the only thing that starts queued tasks once the cap is
                // reached, so this call keeps the queue moving.
                TryExecuteNextThread();
            }
        }

        /// <summary>
        /// Every scheduled ITask is cast to the framework's concrete Task to reach Execute. Any
        /// other implementation throws InvalidCastException, though the finally block in
        /// ExecuteTask still frees the slot.
        /// </summary>
        private void InternalExecute(Interfaces.ITask task)
        {
            ((Task)task).Execute();
        }
        
        #endregion

    }
}
