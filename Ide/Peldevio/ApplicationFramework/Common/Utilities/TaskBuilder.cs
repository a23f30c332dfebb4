using System;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Class TaskBuilder.
    /// </summary>
    public static class TaskBuilder
    {
        /// <summary>
        /// The _is completed
        /// </summary>
        private static readonly Lazy<Task> _isCompleted = new Lazy<Task>(() =>
            FromResult<bool>(true));

        /// <summary>
        ///   Creates a task that has completed with the specified result
        ///   The result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="result">
        /// The result to use to complete the task
        /// </param>
        /// <returns>
        /// The task that has completed execution with the specified result.
        /// </returns>
        public static Task<T> FromResult<T>(T result)
        {
            // Each call creates a new completion source, so SetResult cannot find a result already
            // set.
            var tcs = new TaskCompletionSource<T>();
            tcs.SetResult(result);
            return tcs.Task;
        }

        /// <summary>
        /// Returns an instance of a simple Task that is in the "success" state
        /// A completed task.
        /// </summary>
        /// <returns></returns>
        public static Task FromIsCompleted()
        {
            // The same completed task instance is returned to every caller. Lazy creates it once,
            // with thread-safe initialization by default.
            return _isCompleted.Value;
        }

        /// <summary>
        ///   Creates a task that has completed in a failed state with the specified error.
        ///   The exception that is the cause of this fault.
        /// </summary>
        /// <typeparam name="TResult">The result type for the task.</typeparam>
        /// <param name="exception">The error with which to complete the task.</param>
        /// <returns>
        ///   The failed task.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Exception must not be null</exception>
        public static Task<TResult> FromException<TResult>(Exception exception)
        {
            // The null check runs before any task exists, so a null argument throws synchronously
            // to the caller instead of producing a faulted task.
            if (exception == null)
                throw new ArgumentNullException("exception");
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetException(exception);
            return tcs.Task;
        }

        /// <summary>
        ///   Creates a task that has completed in a failed state with the specified error.
        ///   The exception that is the cause of this fault.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>
        ///   The failed task.
        /// </returns>
        public static Task FromException(Exception exception)
        {
            // The object result type is hidden behind the non-generic Task return, so callers only
            // see the fault.
            return FromException<object>(exception);
        }

        /// <summary>
        ///   Creates a task that has completed in a cancelled state.
        /// </summary>
        /// <typeparam name="TResult">The result type for the task.</typeparam>
        /// <returns>
        ///   The cancelled task.
        /// </returns>
        public static Task<TResult> FromIsCanceled<TResult>()
        {
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetCanceled();
            return tcs.Task;
        }

        /// <summary>
        ///   Creates a task that has completed in a cancelled state.
        /// </summary>
        /// <returns>
        ///   The cancelled task.
        /// </returns>
        public static Task FromIsCanceled()
        {
            // The object result type is hidden behind Task, so callers only see the cancelled
            // state.
            return FromIsCanceled<object>();
        }

        /// <summary>
        /// Creates a task that has completed with the specified result
        /// </summary>
        /// <typeparam name="TResult">The result type for the task</typeparam>
        /// <param name="resultFunction">The function to use to set the task result</param>
        /// <returns>The task that has completed execution with the specified result</returns>
        public static Task<TResult> FromResultFunction<TResult>(Func<TResult> resultFunction)
        {
            var tcs = new TaskCompletionSource<TResult>();
            // resultFunction runs synchronously on the caller's thread. If it throws, the
            // exception reaches the caller directly and no faulted task is returned.
            tcs.SetResult(resultFunction());
            return tcs.Task;
        }

        /// <summary>
        /// Creates a task that has completed with the specified result
        /// </summary>
        /// <param name="method">The method to execute and use to complete the task</param>
        /// <returns>The task that has completed execution with the specified result</returns>
        public static Task FromResultAction(Action method)
        {
            return FromResultFunction<object>(() =>
                {
                    // method runs immediately, before this method returns.
                    method();
                    // The null result is never visible, because callers get a plain Task.
                    return null;
                });
        }
    }
}
