/*
 * A startable task with its status and captured exception, continuations, an optional scheduler to
 * start on, and a blocking Wait.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITask
    {
        TaskStatus Status { get; }

        Exception Exception { get; }

        ITask ContinueWith(Action<ITask> continuation);

        ITask ContinueWith(ITask continuation);

        void Start();

        void Start(ITaskScheduler scheduler);

        void Wait();
    }
}
