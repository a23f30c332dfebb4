using System.Collections;
using System.Threading;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;
using Tests.CoreParts;
using Xunit;

namespace Tests.AlarmDistributor
{
    /// <summary>
    /// The alarm distributor's storage and the worker thread that hands queued alarms on.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class AlarmDistributorCommonTests
    {
        /// <summary>
        /// Hands on the queued names and tells when the last is handled.
        /// </summary>
        private sealed class NameThreader : AlarmThreaderBase
        {
            public readonly ManualResetEvent LastHandled = new ManualResetEvent(false);

            public NameThreader()
            {
                EventQueue = new EnqueueingQueue(this);
            }

            public override bool HandleQueuedObject(object queuedObject)
            {
                Dequeue();
                if ((string)queuedObject == "last")
                    LastHandled.Set();
                return true;
            }

            public void Add(string name)
            {
                Enqueue(name);
            }
        }

        /// <summary>
        /// Adds a name the first time the worker, having found the queue empty, trims it: as an alarm that another
        /// thread enqueues right after the worker's check and before it waits.
        /// </summary>
        private sealed class EnqueueingQueue : Queue
        {
            private readonly NameThreader threader;
            private bool added;

            public EnqueueingQueue(NameThreader threader)
            {
                this.threader = threader;
            }

            public override void TrimToSize()
            {
                base.TrimToSize();
                if (added)
                    return;
                added = true;
                threader.Add("last");
            }
        }

        [Fact]
        public void SavingAnItemWithoutTheStorageCacheServiceDoesNotThrow()
        {
            ServiceContainerCF.Instance.Clear();
            IAlarmDistributorStorage storage = new AlarmDistributorStorage("Alarms");

            storage.SaveItem(new TransferAlarmStorableItem("Alarms"));
        }

        [Fact]
        public void AnAlarmEnqueuedAfterTheWorkerFoundTheQueueEmptyIsHandled()
        {
            var threader = new NameThreader();
            try
            {
                threader.Start();

                Assert.True(threader.LastHandled.WaitOne(5000));
            }
            finally
            {
                threader.Dispose();
            }
        }
    }
}
