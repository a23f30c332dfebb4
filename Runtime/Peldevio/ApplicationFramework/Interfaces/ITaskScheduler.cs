/*
 * The scheduler type ITask.Start accepts; it takes one task per call.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITaskScheduler
    {
        void Schedule(ITask task);
    }
}
