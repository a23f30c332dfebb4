using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using Xunit;

namespace Tests.Common
{
    public class PeldevioApplicationTests
    {
        [Fact]
        public void InitializeCreatesTheUiThreadHelperThatTellsOtherThreadsToInvoke()
        {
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
