using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Common.Threading
{
	// Provides a task scheduler that ensures a maximum concurrency level while
	// running on top of the ThreadPool.
	public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
	{
		// Indicates whether the current thread is processing work items.
		[ThreadStatic]
		private static bool tls_executingCallback;

		// Indicates the maximum concurrency level this
		// scheduler is able to support.
		private readonly int _maxDegreeOfParallelism;

		// Lists the scheduled tasks to be processed. These are the tasks that are queued and waiting to be run.
		private readonly LinkedList<Task> tasks = new LinkedList<Task>();

		// Contains the number of thread pool work items currently processing the queued tasks.
		private int _runningThreadsCount;

		// Creates a new instance with the specified degree of parallelism.
		public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
		{
			// Zero or a negative limit would leave queued tasks with no worker to run them, so it
			// is rejected here.
			if (maxDegreeOfParallelism < 1)
				throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
			_maxDegreeOfParallelism = maxDegreeOfParallelism;
		}

		// Queues a task to the scheduler.
		protected sealed override void QueueTask(Task task)
		{
			// Add the task to the list of scheduled tasks and
			// queue a thread pool work item to process the task.
			lock (tasks)
			{
				tasks.AddLast(task);

				// If the maximum concurrency level is not yet reached, spawn a task.
				if (_runningThreadsCount < _maxDegreeOfParallelism)
				{
					// The count is raised under the same lock as the enqueue, so two callers can
					// never both see a free slot and start more workers than the limit.
					++_runningThreadsCount;
					QueueRunningThreads();
				}
			}
		}

		// Attempts to execute the specified task on the current thread.
		protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			// Inlining is only allowed on a thread that is already one of this scheduler's
			// workers, so inline runs never add to the concurrency limit.
			if (tls_executingCallback == false)
				return false;

			// Attempt to remove the task from the queue.  If successful, then we
			// can just inline execute it.  Otherwise, another thread has grabbed
			// it, so we don't execute it here.
			if (taskWasPreviouslyQueued && !TryDequeue(task))
				return false;

			// Inline execute the task.
			return TryExecuteTask(task);
		}

		// Attempts to remove a previously-queued task.
		protected sealed override bool TryDequeue(Task task)
		{
			lock (tasks)
			{
				return tasks.Remove(task);
			}
		}

		// Gets the maximum concurrency level this scheduler can support.
		public sealed override int MaximumConcurrencyLevel => _maxDegreeOfParallelism;

		// Gets an enumerable of the tasks currently scheduled on this scheduler.
		protected sealed override IEnumerable<Task> GetScheduledTasks()
		{
			var lockTaken = false;
			try
			{
				// TryEnter does not wait. If another thread holds the lock, NotSupportedException
				// is thrown, which debuggers treat as "list not available" rather than blocking.
				Monitor.TryEnter(tasks, ref lockTaken);
				if (lockTaken) 
					return tasks;
				else 
					throw new NotSupportedException();
			}
			finally
			{
				if (lockTaken) 
					Monitor.Exit(tasks);
			}
		}

		// worker function of the queued task
		private void ProcessQueuedTasks(object _)
		{
			// Note that the current thread is processing work items.
			tls_executingCallback = true;

			try
			{
				// Process all available items in the queue.
				while (true)
				{
					Task resultTask;
					lock (tasks)
					{
						// When there are no more items to be processed,
						// note that we're done processing, and get out.
						if (tasks.Count == 0)
						{
							// The count is lowered while the lock is still held and the queue is
							// seen empty. A task queued just after this starts a new worker
							// instead of being stranded.
							--_runningThreadsCount;
							break;
						}
						// Get the next item from the queue
						resultTask = tasks.First.Value;
						tasks.RemoveFirst();
					}

					// Execute the task we pulled out of the queue
					TryExecuteTask(resultTask);
				}
			}
			// We're done processing items on the current thread
			finally
			{
				// The flag is thread-static on a pool thread, so it must be cleared before the
				// thread goes back to the pool and runs unrelated work.
				tls_executingCallback = false;
			}
		}

		// Inform the ThreadPool that there's work to be executed for this scheduler.
		private void QueueRunningThreads()
		{
			// The unsafe variant does not flow the execution context into the worker. Each task
			// still runs with the context captured when it was created.
			ThreadPool.UnsafeQueueUserWorkItem(ProcessQueuedTasks, null);
		}
	}
}
