/*
 * Each factory creates a fresh TaskCompletionSource, settles it once as completed, faulted or
 * canceled, and hands back its Task without starting or scheduling anything.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public static class ITaskBuilder
    {
        public static ITask FromCompleted()
        {
            var taskCompletionSource = new TaskCompletionSource();
            taskCompletionSource.SetCompleted();
            return taskCompletionSource.Task;
        }

        /// <summary>
        /// The exception is passed to SetException as is; null is not checked here.
        /// </summary>
        public static ITask FromException(Exception exception)
        {
            var taskCompletionSource = new TaskCompletionSource();
            taskCompletionSource.SetException(exception);
            return taskCompletionSource.Task;
        }

        public static ITask FromCanceled()
        {
            var taskCompletionSource = new TaskCompletionSource();
            taskCompletionSource.SetCanceled();
            return taskCompletionSource.Task;
        }
    }
}
