/*
 * Extends ITask with a typed Result and with continuations that receive the typed task.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITask<TResult> : ITask
    {
        TResult Result { get; }
        ITask ContinueWith(Action<ITask<TResult>> continuation);
        ITask ContinueWith(Func<ITask<TResult>,ITask> continuation);
    }
}
