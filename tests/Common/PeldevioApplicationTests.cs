using System.Reflection;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using Tests.CoreParts;
using Xunit;

namespace Tests.Common
{
    [Collection(ServiceContainerCollection.Name)]
    public class PeldevioApplicationTests
    {
        [Fact]
        public void InitializeCreatesTheUiThreadHelperThatTellsOtherThreadsToInvoke()
        {
            // Another test of the process may have initialized it on its own thread: start afresh.
            typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, null);
            PeldevioApplication.Initialize();

            Assert.False(PeldevioApplication.InvokeRequired);
            bool invokeRequiredElsewhere = false;
            var other = new Thread(() => invokeRequiredElsewhere = PeldevioApplication.InvokeRequired);
            other.Start();
            other.Join();
            Assert.True(invokeRequiredElsewhere);
        }
    }
}
