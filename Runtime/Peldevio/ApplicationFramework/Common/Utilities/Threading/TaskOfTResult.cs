/*
 * A task that yields a value. Its Action runs the supplied function and stores the return value in
 * Result. The ContinueWith overloads wrap each continuation in a new task that receives this task
 * and is chained through the base class. The overload whose continuation returns a task is
 * flattened through Unwrap.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public partial class Task<TResult> : Task, ITask<TResult>
    {
        public Task(Func<TResult> func)
        {
            // Result keeps its default value until the Action has run, so readers should wait for
            // completion.
            Action = () => ExecuteFunc(func);
        }

        public TResult Result { get; private set; }

        private void ExecuteFunc(Func<TResult> func)
        {
            Result = func();
        }

        public ITask ContinueWith(Action<ITask<TResult>> continuation)
        {
            return ContinueWith(new Task(() => continuation(this)), null);
        }

        public ITask<TNextResult> ContinueWith<TNextResult>(Func<ITask<TResult>, TNextResult> continuation)
        {
            return (ITask<TNextResult>)ContinueWith(new Task<TNextResult>(() => continuation(this)), null);
        }

        public ITask ContinueWith(Func<ITask<TResult>, ITask> continuation)
        {
            var nestedTask = new Task<ITask>(() => continuation(this));

            ContinueWith(nestedTask, null);

            // A caller who waited on nestedTask would see completion as soon as it returned its
            // inner task. The unwrapped task instead completes only when that inner task does.
            return nestedTask.Unwrap();
        }

    }
}
