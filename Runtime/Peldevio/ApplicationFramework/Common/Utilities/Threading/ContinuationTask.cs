/*
 * Pairs a continuation task with the scheduler it should start on; a null scheduler leaves the
 * choice to the antecedent task's fallback rules in Task.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    internal class ContinuationTask
    {
        private ITask _task;
        private ITaskScheduler _taskScheduler;

        public ITask Task
        {
            get { return _task; }
            private set { _task = value; }
        }

        public ITaskScheduler TaskScheduler
        {
            get { return _taskScheduler; }
            private set { _taskScheduler = value; }
        }

        /// <summary>
        /// Both values are stored as given, with no null checks.
        /// </summary>
        public ContinuationTask(ITask task, ITaskScheduler scheduler)
        {
            Task = task;
            TaskScheduler = scheduler;
        }
    }
}
