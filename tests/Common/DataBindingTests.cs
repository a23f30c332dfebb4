using System.Linq;
using System.Reflection;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Data;
using Tests.CoreParts;
using Tests.Tags;
using Xunit;
using ProjectTags = Peldevio.ApplicationFramework.Generated.Tags;

namespace Tests.CommonParts
{
    [Collection(ServiceContainerCollection.Name)]
    public class DataBindingTests
    {
        [Fact]
        public void TheFactoryFindsATagByItsPathAndGivesNoProxyForAPathWithoutTag()
        {
            // The project's Tags, created and joined by the runtime's services (no device answers).
            var tags = ModbusTagTests.StartRuntime(out IToolManager toolManager).OfType<ProjectTags>().Single();
            try
            {
                DataItemProxyFactory.Instance.Clear();

                var proxy = DataItemProxyFactory.Instance.GetProxy("Tags.D0");

                Assert.Same(tags.D0, typeof(DataItemProxy).GetField("dataItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy));
                Assert.Same(proxy, DataItemProxyFactory.Instance.GetProxy("Tags.D0"));
                Assert.Null(DataItemProxyFactory.Instance.GetProxy("Tags.D9"));
            }
            finally
            {
                toolManager.Stop();
            }
        }
    }
}
