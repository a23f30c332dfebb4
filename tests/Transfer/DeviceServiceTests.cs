using System;
using Transfer;
using Xunit;

namespace Tests.Transfer
{
    public class DeviceServiceTests
    {
        [Fact]
        public void DownloadServerNeedsABoundDevice()
        {
            var service = new DeviceService(new Progress<TransferResult>());

            Assert.Throws<InvalidOperationException>(() => service.ConfigureDownloadServerAddress("127.0.0.1").GetAwaiter().GetResult());
        }
    }
}
