using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Model;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeSerial
{
    // The connected data item count that a structured tag keeps for the data items its mapping tree
    // connects.
    [Collection(ServiceContainerCollection.Name)]
    public sealed class StructuredTagDataItemCountTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void ANestedMappingAddedWithItsDataItemsCountsThemUntilItIsDeleted()
        {
            int connected = 0;
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IDataItemCountingService), new ServiceDouble<IDataItemCountingService>()
                .On("AddConnectedDataItems", args => { connected += (int)args[0]; return null; })
                .On("RemoveConnectedDataItems", args => { connected -= (int)args[0]; return null; }).Service);
            var tag = new StructuredTagInstance("Motor", "MotorType", new StructuredTagInstanceMapping("Motor"));
            var nested = new StructuredTagInstanceMapping("Drive");
            nested.GlobalDataItemMappings.Add(new GlobalDataItemMappingCF("Speed"));
            nested.GlobalDataItemMappings.Add(new GlobalDataItemMappingCF("Torque"));

            tag.InstanceMapping.StructuredTagMappings.Add(nested);
            Assert.Equal(2, connected);

            tag.InstanceMapping.StructuredTagMappings.Remove(nested);
            Assert.Equal(0, connected);
        }
    }
}
