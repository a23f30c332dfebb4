using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;
using Tests.CoreParts;
using Xunit;

namespace Tests.AlarmDistributor
{
    /// <summary>
    /// The alarm distributor's storage.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AlarmDistributorCommonTests
    {
        [Fact]
        public void SavingAnItemWithoutTheStorageCacheServiceDoesNotThrow()
        {
            ServiceContainerCF.Instance.Clear();
            IAlarmDistributorStorage storage = new AlarmDistributorStorage("Alarms");

            storage.SaveItem(new TransferAlarmStorableItem("Alarms"));
        }
    }
}
