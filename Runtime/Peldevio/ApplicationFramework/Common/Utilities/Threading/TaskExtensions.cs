/*
 * Adds composition helpers for the framework's own task types. Unwrap flattens a task whose result
 * is itself a task into one task that settles with the inner task. ContinueWith adapts a
 * result-returning delegate into a continuation task.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public static class TaskExtensions
    {
        public static Interfaces.ITask Unwrap(
            this ITask<Interfaces.ITask> task)
        {
            var tcs = new TaskCompletionSource();

            task.ContinueWith(t =>
            {
                // A faulted or canceled outer task has no usable Result, so its state is copied at
                // once and the inner task is never touched.
                if (t.Status != TaskStatus.RanToCompletion)
                {
                    tcs.SetFromTask(t);
                    return;
                }
                // The returned task settles only when the inner task does, taking that task's
                // final state.
                t.Result.ContinueWith(tcs.SetFromTask);
            });

            return tcs.Task;
        }
        
        public static Interfaces.ITask<TResult> ContinueWith<TResult>(this Interfaces.ITask task, Func<Interfaces.ITask, TResult> continuation)
        {
            // The cast to ITask<TResult> succeeds only if ContinueWith returns a task of that
            // type, such as the one passed in.
            return (Interfaces.ITask<TResult>)task.ContinueWith(new Task<TResult>(()=>continuation(task)));
        }
    }
}
