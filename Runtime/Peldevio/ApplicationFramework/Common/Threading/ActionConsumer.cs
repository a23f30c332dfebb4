/*
 * Runs queued delegates one at a time on a single background thread that is created lazily and
 * started by the first enqueue. Producers add items under queueLock_m and set
 * queueAvailableSignal_m. The worker waits on that signal, dequeues under the lock, runs each item
 * outside it, and resets the signal when the queue empties. When the backlog exceeds
 * criticalQueueSize_m, the drain runs inside a scope requested from the time-critical scope
 * service. That service's observer callbacks toggle queueAccessibleSignal_m, which the worker
 * waits on before each dequeue. Dispose first requests closing, and the exiting worker calls
 * Dispose again to close the handles.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;

using Storage.Threading;

#endregion

namespace Peldevio.ApplicationFramework.Common.Threading
{
    public sealed class ActionConsumer : IActionConsumer
    {
        private static readonly ILog logger_m = LogManager.GetLogger(typeof(ActionConsumer));

        /// <summary>
        /// The consumer's name, used as the owner id both when registering the scope observer and
        /// when requesting scopes.
        /// </summary>
        private readonly string scopeOwner_m;

        private readonly ILazy<IScopeService> timeCriticalScopeService_m;

        /// <summary>
        /// A scope is requested only when the count is strictly greater than this value: with the
        /// default of 10, a drain that starts with 11 pending items gets a scope, while one with 10
        /// does not.
        /// </summary>
        private readonly int criticalQueueSize_m;
        private bool isDisposed_m;

        /// <summary>
        /// The lazy wrapper defers thread creation and observer registration until the first
        /// access, which is either Name or the first enqueue.
        /// </summary>
        private readonly LazyCF<Thread> thread_m;
        /// <summary>
        /// One queued unit of work. Any combination of these members may be set, and
        /// dequeueAndExecute runs the ones that are set in a fixed order.
        /// </summary>
        private class ActionQueueItem
        {
            public Action ActionToDo
            {
                get;
                set;
            }

            public Action<object> ActionToDoWithParameter
            {
                get;
                set;
            }

            public object ActionParameter
            {
                get;
                set;
            }

            public Action ActionWhenDone
            {
                get;
                set;
            }

            public ManualResetEvent DoneEvent
            {
                get;
                set;
            }
        }

        private readonly Queue<ActionQueueItem> queue_m;
        /// <summary>
        /// Starts unsignaled, and is set whenever an item is added or closing is requested.
        /// </summary>
        private readonly ManualResetEvent queueAvailableSignal_m;
        /// <summary>
        /// Starts signaled. While it is reset, the worker stops before its next dequeue.
        /// </summary>
        private readonly ManualResetEvent queueAccessibleSignal_m;
        /// <summary>
        /// Guards the queue and the decision to reset queueAvailableSignal_m.
        /// </summary>
        private readonly object queueLock_m;

        private const string NameUsed = "The implementation of the producer/consumer must be erroneous.";

        /// <summary>
        /// These are volatile because the worker reads them outside the lock.
        /// </summary>
        private volatile bool threadStarted_m;
        private volatile bool isClosing_m;

        private readonly bool yieldBetweenJobs_m;

        private readonly ThreadPriorityObserverActionPair applicationPriority_m;

        public ActionConsumer(string name, int criticalQueueSize = 10, ThreadPriority priority = ThreadPriority.Normal, bool yieldBetweenJobs = false)
            : this(name, ServiceContainerCF.GetServiceLazy<IScopeService>(), criticalQueueSize, priority, yieldBetweenJobs)
        {
        }

        public ActionConsumer(string name, ILazy<IScopeService> timeCriticalScopeService, int criticalQueueSize = 10, ThreadPriority priority = ThreadPriority.Normal, bool yieldBetweenJobs = false)
        {
            yieldBetweenJobs_m = yieldBetweenJobs;

            Assert.IsNotNullOrEmpty(name);

            Assert.IsNotNull(timeCriticalScopeService);

            scopeOwner_m = name;

            timeCriticalScopeService_m = timeCriticalScopeService;

            criticalQueueSize_m = criticalQueueSize;
            threadStarted_m = false;
            queue_m = new Queue<ActionQueueItem>();
            queueAvailableSignal_m = new ManualResetEvent(false);
            queueAccessibleSignal_m = new ManualResetEvent(true);
            queueLock_m = new object();

            // The closure captures the name and priority, so the thread is built with the values
            // given to this constructor.
            thread_m = new LazyCF<Thread>(() => CreateThread(name, priority));

            applicationPriority_m = new ThreadPriorityObserverActionPair();
        }

        private Thread CreateThread(string name, ThreadPriority priority)
        {
            // The first callback resets queueAccessibleSignal_m, which pauses the worker before
            // its next dequeue. The second sets it, which lets the worker continue. When each
            // callback is invoked is up to the scope service.
            timeCriticalScopeService_m.Value.RegisterObserver(new ScopeObserverActions(scopeOwner_m,
                "" /* if we want to have a name of scope we should store it. */,
                new Action(UnblockThread)
                , new Action(BlockThreadIfNotCriticalQueueIsFull)
                ));

            // As a background thread, the worker does not keep the process alive.
            var thread = new Thread(Run)
            {
                Name = name,
                Priority = priority,
                IsBackground = true
            };
            return thread;
        }

        public string Name
        {
            get
            {
                // Reading Name forces thread creation and observer registration, but it does not
                // start the thread.
                return thread_m.Value.Name;
            }
        }

        private void Run()
        {
            // The closing flag is checked only between drains. RequestClosing sets the available
            // signal so that a waiting worker wakes up and sees the flag.
            while (!isClosing_m)
            {
                bool isSignalized = queueAvailableSignal_m.WaitOne();
                if (!isSignalized)
                {
                    continue;
                }

                if (queue_m.Count > criticalQueueSize_m)
                {
                    // The scope gets the methods that call OnScopeEntered and OnScopeExited on
                    // applicationPriority_m. The using block ends the scope once the drain
                    // returns.
                    using (timeCriticalScopeService_m.Value.RequestScope(scopeOwner_m, string.Empty/* if we want to have a name of owner should we store it? */, ApplyApplicationPriority, RestoreApplicationPriority, 10000))
                    {
                        ExecuteEnqueuedJobs();
                    }

                    // After a large backlog, TrimExcess releases the queue's grown capacity. It
                    // runs only if the queue is still empty under the lock, because producers may
                    // have added items in the meantime.
                    lock (queueLock_m)
                    {
                        if (!queue_m.Any())
                        {
                            queue_m.TrimExcess();
                        }
                    }
                }
                else
                {
                    ExecuteEnqueuedJobs();
                }
            }

            logger_m.Debug("Closed action queue thread");
            // At this point isClosing_m is true, so this call takes the second branch of Dispose:
            // it closes both wait handles and marks the consumer disposed.
            Dispose();
        }

        private void ExecuteEnqueuedJobs()
        {
            // Items still queued when closing is requested are not run.
            while (queue_m.Count > 0 && !isClosing_m)
            {
                queueAccessibleSignal_m.WaitOne();
                ActionQueueItem actionQueueItem;
                lock (queueLock_m)
                {
                    Assert.IsTrue(queue_m.Count != 0);
                    actionQueueItem = queue_m.Dequeue();
                    // The reset happens under the same lock producers use for their Set, so an
                    // item added right after the emptiness check cannot lose its signal. When
                    // closing, the signal is left set so that Run's WaitOne returns at once and
                    // the loop can exit.
                    if (!queue_m.Any())
                    {
                        if (!isClosing_m)
                        {
                            queueAvailableSignal_m.Reset();
                        }
                    }
                }

                // The item runs outside the lock, so producers are not blocked while it runs and
                // an action can enqueue further work.
                dequeueAndExecute(actionQueueItem);

                if (yieldBetweenJobs_m)
                {
                    // Sleep(1) gives up the processor between items, so other threads get a turn.
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// The steps run in this order: ActionToDo, ActionToDoWithParameter, ActionWhenDone, then
        /// DoneEvent. An exception in any step skips the later steps and is only logged, so the
        /// worker keeps running.
        /// </summary>
        private static void dequeueAndExecute(ActionQueueItem actionQueueItem)
        {
            try
            {
                if (actionQueueItem.ActionToDo != null)
                {
                    actionQueueItem.ActionToDo();
                }

                if (actionQueueItem.ActionToDoWithParameter != null)
                {
                    actionQueueItem.ActionToDoWithParameter(actionQueueItem.ActionParameter);
                }

                if (actionQueueItem.ActionWhenDone != null)
                {
                    actionQueueItem.ActionWhenDone();
                }

                if (actionQueueItem.DoneEvent != null)
                {
                    actionQueueItem.DoneEvent.Set();
                }
            }
            catch (Exception e)
            {
                //if event couldn't be handled, there is nothing we can do to stop everybody from crashing. Only we can do is register the error
                logger_m.Error(e.Message, e);
            }
        }

        private void UnblockThread()
        {
            queueAccessibleSignal_m.Reset();
        }
     
        private void BlockThreadIfNotCriticalQueueIsFull()
        {
            queueAccessibleSignal_m.Set();
        }

        private void ApplyApplicationPriority()
        {
                    applicationPriority_m.OnScopeEntered();
        }

        private void RestoreApplicationPriority()
        {
                    applicationPriority_m.OnScopeExited();
        }

        /// <summary>
        /// Returns false when the consumer is disposed or closing. It also returns false when
        /// enqueueOnlyWhenThreadNameDiffers is true and the caller's thread has the consumer's
        /// name; for example, an action running on the worker gets false and can simply run its
        /// work directly.
        /// </summary>
        public bool Enqueue(Action actionToDo, Action actionWhenDone = null, bool enqueueOnlyWhenThreadNameDiffers = false)
        {
            if (isDisposed_m)
            {
                return false;
            }

            if (isClosing_m)
            {
                return false;
            }

            lock (queueLock_m)
            {
                // Starting the thread inside the lock means only one caller can start it. The
                // thread is started even if this item is then refused.
                StartThreadWhenInactive();

                if (!enqueueOnlyWhenThreadNameDiffers || Thread.CurrentThread.Name != this.Name)
                {
                    queue_m.Enqueue(new ActionQueueItem { ActionToDo = actionToDo, ActionWhenDone = actionWhenDone });
                    queueAvailableSignal_m.Set();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This overload passes the parameter to the action and has no completion callback.
        /// </summary>
        public bool Enqueue(Action<object> actionToDo, object actionParameter, bool enqueueOnlyWhenThreadNameDiffers = false)
        {
            if (isDisposed_m)
            {
                return false;
            }

            if (isClosing_m)
            {
                return false;
            }

            lock (this.queueLock_m)
            {
                StartThreadWhenInactive();

                if (!enqueueOnlyWhenThreadNameDiffers || Thread.CurrentThread.Name != this.Name)
                {
                    this.queue_m.Enqueue(new ActionQueueItem { ActionToDoWithParameter = actionToDo, ActionParameter = actionParameter });
                    this.queueAvailableSignal_m.Set();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Blocks the caller until the item has run and its DoneEvent is set, and returns without
        /// doing anything when disposed or closing. It has no thread-name check, so it must not be
        /// called from the consumer's own thread, because the worker would then be waiting on
        /// itself.
        /// </summary>
        public void EnqueueSync(Action actionToDo)
        {
            if (this.isDisposed_m || this.isClosing_m)
            {
                return;
            }

            var queueEmpty = new ManualResetEvent(false);
            try
            {
                lock (this.queueLock_m)
                {
                    StartThreadWhenInactive();

                    this.queue_m.Enqueue(new ActionQueueItem { ActionToDo = actionToDo, DoneEvent = queueEmpty });
                    this.queueAvailableSignal_m.Set();
                }

                // The wait happens outside the lock so that the worker can take the lock to
                // dequeue.
                queueEmpty.WaitOne();
            }
            finally
            {
                if (queueEmpty != null)
                {
                    ((IDisposable)queueEmpty).Dispose();
                }
            }
        }

        public int Count
        {
            get
            {
                // The count is read without the lock, so the value is only a momentary snapshot.
                return this.queue_m.Count;
            }
        }

        /// <summary>
        /// Every caller holds queueLock_m, which keeps the check and the Start from running twice.
        /// </summary>
        private void StartThreadWhenInactive()
        {
            if (this.threadStarted_m == false)
            {
                this.thread_m.Value.Start();
                this.threadStarted_m = true;
            }
        }

        private void RequestClosing()
        {
            this.isClosing_m = true;

            this.queueAvailableSignal_m.Set();
        }

        /// <summary>
        /// Disposal has two phases. If the thread has started, the first call only requests
        /// closing; the worker then calls Dispose on exit, which closes the handles. If the thread
        /// never started, the handles are closed at once.
        /// </summary>
        public void Dispose()
        {
            if (!this.isClosing_m && this.threadStarted_m)
            {
                this.RequestClosing();
                return;
            }

            this.queueAvailableSignal_m.Close();
            this.queueAccessibleSignal_m.Close();

            this.isDisposed_m = true;
        }
    }
}
