using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Transfer;
using Xunit;

namespace Tests.Transfer
{
    public class TaskExecutionTests
    {
        /// <summary>
        /// The transfer window's run wrapper (TaskExecution) tells its bindings when the run ends,
        /// a failed run too.
        /// </summary>
        [Fact]
        public async Task AFailedRunIsReportedWhenItEnds()
        {
            var type = typeof(TransferService).Assembly.GetType("TaskExecution`1", true).MakeGenericType(typeof(int));
            var run = new TaskCompletionSource<int>();
            var execution = (INotifyPropertyChanged)Activator.CreateInstance(type, run.Task);
            var notifications = 0;
            execution.PropertyChanged += (sender, e) => notifications++;

            run.SetException(new InvalidOperationException());
            await (Task)type.GetProperty("TaskCompletion").GetValue(execution);

            Assert.NotEqual(0, notifications);
        }
    }
}
