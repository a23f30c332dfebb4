/*
 * A named, disposable progress task with a message. It can be ended or aborted, reports its state,
 * and raises Finished or Aborted.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IProgressTask : IDisposable
    {
        event EventHandler Finished;
        event EventHandler Aborted;

        string Name { get; }
        string Message { get; }
        void End();
        void Abort();
        bool IsAborting { get; }
        bool HasEnded { get; }
        bool IsAbortable { get; }
    }
}
