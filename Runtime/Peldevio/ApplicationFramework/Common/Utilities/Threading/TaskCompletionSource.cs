/*
 * Lets the producer of an asynchronous result settle a framework Task by hand. The task is handed
 * to consumers as ITask. The Set methods complete it, fault it or cancel it, either directly or by
 * copying the final state of another task.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    public class TaskCompletionSource
    {
        private readonly Task task;

        public ITask Task { get; private set; }

        public TaskCompletionSource()
        {
            // The same object is kept in the concrete field, which the Set methods use to settle
            // it, and exposed through the ITask property.
            task = new Task();
            Task = task;
        }

        public void SetFromTask(Interfaces.ITask innerTask)
        {
            // Faulted passes on the inner exception and Canceled cancels. Every other status,
            // including RanToCompletion, counts as completed, so the method should only be given a
            // finished task.
            switch (innerTask.Status)
            {
                case TaskStatus.Faulted:
                    SetException(innerTask.Exception);
                    break;
                case TaskStatus.Canceled:
                    SetCanceled();
                    break;
                default:
                    SetCompleted();
                    break;
            }
        }

        public void SetCompleted()
        {
            task.SetCompleted();
        }

        public void SetException(Exception exception)
        {
            task.Fault(exception);
        }

        public void SetCanceled()
        {
            task.SetCanceled();
        }
    }
}
