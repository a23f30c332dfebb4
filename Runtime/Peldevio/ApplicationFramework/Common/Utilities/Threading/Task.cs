/*
 * Runs one action on a scheduler, records its outcome and queues follow-up tasks until it
 * finishes. Start hands the task to a scheduler once; Execute runs the action, maps the result to
 * RanToCompletion, Canceled or Faulted, then calls NotifyContinuations, which Fault, SetCompleted
 * and SetCanceled also reach for externally completed tasks. NotifyContinuations marks the task
 * done, releases Wait and starts queued continuations; those added later start at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces;

using TaskStatus = Peldevio.ApplicationFramework.Interfaces.TaskStatus;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public class Task : ITask
    {
        public Task(Action action)
        {
            Action = action;
            Status = TaskStatus.Created;
        }

        /// <summary>
        /// A task with no action of its own, completed from outside (see <see cref="TaskCompletionSource"/>).
        /// </summary>
        internal Task()
            : this(null)
        {
        }

        public TaskStatus Status { get; private set; }

        public Exception Exception { get; private set; }

        protected Action Action { get; set; }

        /// <summary>
        /// Exceptions from the action are stored in Exception and never rethrown here; only
        /// TaskCanceledException yields Canceled.
        /// </summary>
        internal void Execute()
        {
            Status = TaskStatus.Running;

            try
            {
                Action();
                Status = TaskStatus.RanToCompletion;
            }
            catch (TaskCanceledException taskCanceledException)
            {
                Exception = taskCanceledException;
                Status = TaskStatus.Canceled;
            }
            catch (Exception exception)
            {
                Exception = exception;
                Status = TaskStatus.Faulted;
            }

            NotifyContinuations();
        }

        public void Start()
        {
            Start(ThreadPoolTaskScheduler.Current);
        }

        public void Start(ITaskScheduler scheduler)
        {
            if (scheduler == null)
            {
                throw new ArgumentNullException("scheduler");
            }
            // _taskScheduler doubles as the started marker, so a second Start throws even with a
            // different scheduler.
            if (_taskScheduler != null)
            {
                throw new InvalidOperationException("Task has already been started.");
            }

            _taskScheduler = scheduler;
            Status = TaskStatus.WaitingToRun;
            scheduler.Schedule(this);
        }

        public ITask ContinueWith(Action<ITask> continuation)
        {
            // The continuation is wrapped in a new Task that passes this antecedent in; the
            // wrapper is returned.
            return ContinueWith(new Task(() => continuation(this)));
        }

        public ITask ContinueWith(ITask continuation)
        {
            // A continuation that is not a Task fails this cast with InvalidCastException.
            return ContinueWith((Task) continuation, null);
        }

        protected ITask ContinueWith(Task continuation,
            ITaskScheduler taskScheduler)
        {
            // The check and enqueue share the lock with NotifyContinuations setting _isCompleted,
            // so each continuation is either queued and later drained or sees completion and
            // starts below, outside the lock.
            lock (_isTaskCompletedLock)
            {
                if (!_isCompleted)
                {
                    _continuationTasks.Enqueue(new ContinuationTask(continuation, taskScheduler));
                    return continuation;
                }
            }

            var scheduler = SelectTaskScheduler(taskScheduler);

            continuation.Start(scheduler);

            return continuation;
        }

        public void Wait()
        {
            // Blocks until a completion path sets the event; only Faulted rethrows, so a canceled
            // task returns normally.
            _resetEvent.WaitOne();

            if (Status == TaskStatus.Faulted)
            {
                throw Exception;
            }
        }

        internal void Fault(Exception exception)
        {
            Exception = exception;
            Status = TaskStatus.Faulted;
            NotifyContinuations();
        }

        internal void SetCompleted()
        {
            Status = TaskStatus.RanToCompletion;
            NotifyContinuations();
        }

        internal void SetCanceled()
        {
            Status = TaskStatus.Canceled;
            NotifyContinuations();
        }

        private void NotifyContinuations()
        {
            lock (_isTaskCompletedLock)
            {
                // Once _isCompleted is true no ContinueWith enqueues again, so the queue is
                // drained below without the lock.
                _isCompleted = true;
                _resetEvent.Set();
            }

            while (_continuationTasks.Count > 0)
            {
                var continuationTask = _continuationTasks.Dequeue();
                var taskScheduler = SelectTaskScheduler(continuationTask.TaskScheduler);
                continuationTask.Task.Start(taskScheduler);
            }
        }

        /// <summary>
        /// Example: an explicit scheduler wins; null on a task started with S gives S; null on a
        /// never-started task, such as one settled by SetCompleted, gives
        /// ThreadPoolTaskScheduler.Current.
        /// </summary>
        private ITaskScheduler SelectTaskScheduler(ITaskScheduler scheduler)
        {
            if (scheduler == null)
            {
                scheduler = _taskScheduler;
                if (scheduler == null)
                {
                    scheduler = ThreadPoolTaskScheduler.Current;
                }
            }

            return scheduler;
        }

        private readonly Queue<ContinuationTask> _continuationTasks = new Queue<ContinuationTask>();
        private readonly object _isTaskCompletedLock = new object();
        private readonly ManualResetEvent _resetEvent = new ManualResetEvent(false);
        private bool _isCompleted;
        private ITaskScheduler _taskScheduler;
    }
}
