using System.Reflection;
using System.Threading;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Threading;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// The SQLite storage's action consumer (Peldevio.ApplicationFramework.Threading's, created by its CommonDatabaseBase) runs its work
    /// with the scope service the runtime's scope tool registers.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ScopeToolTests
    {
        [Fact]
        public void TheStorageActionConsumerRunsWithTheScopeToolsService()
        {
            ServiceContainerCF.Instance.Clear();
            var cpuInfo = new ServiceDouble<ICpuInfoService>().On("IsSingleCore", args => true).Service;
            ServiceContainerCF.Instance.AddService(typeof(IPlatformFactoryService), new ServiceDouble<IPlatformFactoryService>().On("Create", args => cpuInfo).Service);
            var tool = new ScopeToolCF();
            ((ITool)tool).Owner = ServiceContainerCF.Instance;
            typeof(ScopeToolCF).GetMethod("RegisterServices", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tool, null);

            using (var consumer = new Peldevio.ApplicationFramework.Threading.ActionConsumer("ScopeToolTests"))
            using (var done = new ManualResetEventSlim())
            {
                Assert.True(consumer.Enqueue(() => done.Set()));
                Assert.True(done.Wait(5000));
            }
        }
    }
}
