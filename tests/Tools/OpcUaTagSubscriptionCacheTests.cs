using System;
using System.Collections.Generic;
using Core.Api.DataSource;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools
{
    /// <summary>
    /// The OPC UA server's cache of the tags it exposes: the values its clients write.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class OpcUaTagSubscriptionCacheTests : IDisposable
    {
        public OpcUaTagSubscriptionCacheTests()
        {
            ServiceContainerCF.Instance.Clear();
        }

        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void AWriteOfSeveralTagsWritesTheFoundTagsWhenOneIsNotFound()
        {
            var level = new GlobalDataItem("Level", BEDATATYPE.DT_INTEGER4, 4, 0, 1, 0, false, "", AccessRights.ReadWrite,
                "", false, false, BEDATATYPE.DT_INTEGER4, "", 0, "", "");
            var gone = new GlobalDataItem("Gone", BEDATATYPE.DT_INTEGER4, 4, 0, 1, 0, false, "", AccessRights.ReadWrite,
                "", false, false, BEDATATYPE.DT_INTEGER4, "", 0, "", "");
            level.GlobalDataSubItems.Add(new GlobalDataSubItem());
            ServiceContainerCF.Instance.AddService(typeof(IOpcClientServiceCF), new ServiceDouble<IOpcClientServiceCF>()
                .On("FindTag", args => (string)args[0] == "Level" ? level : null).Service);
            ServiceContainerCF.Instance.AddService(typeof(IBatchService), new ServiceDouble<IBatchService>()
                .On("GetControllersInUse", args => new IDataSourceContainer[0]).Service);

            var tags = new Dictionary<int, OpcUaServerTagInfo> { { 1, new OpcUaServerTagInfo(level, 1) }, { 2, new OpcUaServerTagInfo(gone, 2) } };
            var type = typeof(OpcUaServerTagInfo).Assembly.GetType("OpcUaTagSubscriptionCache");
            var instance = Activator.CreateInstance(type, tags, new ServiceDouble<IOpcUaItemHost>().Service);
            try
            {
                var args = new object[] { new[] { 1, 2 }, new[] { new VariantValue(7), new VariantValue(8) }, null };
                type.GetMethod("WriteTagValues").Invoke(instance, args);

                Assert.Equal(7, Convert.ToInt32(level.Value));
            }
            finally
            {
                type.GetMethod("Dispose").Invoke(instance, null);
            }
        }
    }
}
