using System;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Xunit;
using TaskStatus = Peldevio.ApplicationFramework.Interfaces.TaskStatus;

namespace Tests.Common
{
    public class TaskTests
    {
        [Fact]
        public void AFunctionsResultIsHandedToItsContinuation()
        {
            var task = new Task<int>(() => 6 * 7);
            var next = task.ContinueWith(t => t.Result + 1);

            task.Start();
            next.Wait();

            Assert.Equal(43, next.Result);
        }

        [Fact]
        public void AContinuationsFaultedTaskFaultsTheUnwrappedTask()
        {
            var failure = new InvalidOperationException("printer offline");
            var task = new Task<int>(() => 1);
            var unwrapped = task.ContinueWith(t => ITaskBuilder.FromException(failure));

            task.Start();

            var thrown = Assert.Throws<InvalidOperationException>(() => unwrapped.Wait());
            Assert.Same(failure, thrown);
            Assert.Equal(TaskStatus.Faulted, unwrapped.Status);
        }
    }
}
