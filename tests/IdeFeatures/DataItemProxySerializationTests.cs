using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Tools.OpcClient.Converters;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// How the designer writes a screen's data item proxies: the converter hands the CodeDom
    /// serializer a DataItemProxyFactory call with the item's full name, the realtime one for
    /// realtime proxies and the plain one for all others.
    /// </summary>
    public sealed class DataItemProxySerializationTests
    {
        [Fact]
        public void RealtimeAndOtherProxiesAreWrittenAsTheirOwnFactoryCall()
        {
            var converter = new DataItemProxyTypeConverter();

            var realtime = (InstanceDescriptor)converter.ConvertTo(new RealtimeDataItemProxy { FullName = "Tags.Speed" }, typeof(InstanceDescriptor));
            var other = (InstanceDescriptor)converter.ConvertTo(new DataItemProxy { FullName = "Tags.Level" }, typeof(InstanceDescriptor));

            Assert.Equal(typeof(DataItemProxyFactory), realtime.MemberInfo.DeclaringType);
            Assert.Equal(nameof(DataItemProxyFactory.CreateRealtimeProxy), realtime.MemberInfo.Name);
            Assert.Equal(new object[] { "Tags.Speed" }, realtime.Arguments);

            Assert.Equal(typeof(DataItemProxyFactory), other.MemberInfo.DeclaringType);
            Assert.Equal(nameof(DataItemProxyFactory.CreateProxy), other.MemberInfo.Name);
            Assert.Equal(new object[] { "Tags.Level" }, other.Arguments);
        }
    }
}
