/*
 * Drains a queue of stored alarm items by sending each one over TCP to the address and port
 * recorded on the item, using the polling loop of AlarmThreaderBase. In this class, items reach
 * the queue only through FillQueueWithStorageItemsFromDb, which loads them from the client
 * storage. An item leaves both the queue and storage only after its send succeeds, so a failed
 * item stays at the head and is tried again. Setting the port or the maximum queue length writes
 * the value through to that same storage.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorClient
{
    public class AlarmCallThreader : AlarmThreaderBase, IAlarmCallThreader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AlarmCallThreader));
        private int portNumber;
        private int maxQueueLength;

        /// <summary>
        /// The base constructor runs first, and these values replace its defaults. After ten
        /// handled items the thread pauses 50 ms if the last send succeeded, or 100 ms if it
        /// failed. Setting MaxQueueLength here already creates the shared client storage.
        /// </summary>
        public AlarmCallThreader()
        {
            ThreadName = "AlarmCallThreader";
            ErrorSendItemsBeforeWait = 10;
            NormalWaitTime = 50;
            ErrorWaitTime = 100;
            NormalSendItemsBeforeWait = 10;
            MaxQueueLength = 200;
        }

        private int PortNumber
        {
            get
            {
                return portNumber;
            }
            set
            {
                portNumber = value;
                Storage.PortNumber = portNumber;
            }
        }

        private int MaxQueueLength
        {
            get
            {
                return maxQueueLength;
            }
            set
            {
                maxQueueLength = value;
                Storage.MaxStoredItems = maxQueueLength;
            }
        }

        /// <summary>
        /// Points the base class at the client-side storage instead of its default server storage.
        /// </summary>
        protected override IAlarmDistributorStorage Storage => AlarmDistributorClientStorage.Storage;

        public override bool HandleQueuedObject(object queuedObject)
        {
            AlarmDistributorStorageItem storageItem = queuedObject as AlarmDistributorStorageItem;
            if (storageItem == null)
            {
                return false;
            }

            return HandleStorageItem(storageItem);
        }

        private void FillQueueWithStorageItemsFromDb()
        {
            // ToList reads storage once, so the count logged below matches the items enqueued;
            // each Enqueue also wakes the distribution thread.
            IList<AlarmDistributorStorageItem> alarmItems = Storage.GetItemsToBeDistributed().ToList();

            if (alarmItems.Count != 0)
            {
                foreach (AlarmDistributorStorageItem item in alarmItems)
                {
                    Enqueue(item);
                }
                log.InfoFormat("Added '{0}' Alarms from Distributor Client Database to the Distribution Queue.", alarmItems.Count);
            }
        }

        /// <summary>
        /// Dequeue removes whatever is at the head, which is this item because the base loop passed
        /// in the object it peeked there. The storage entry is deleted last, so a failed send
        /// leaves it stored for a later refill.
        /// </summary>
        private bool HandleStorageItem(AlarmDistributorStorageItem queueItem)
        {
            if (!AlarmDistributorClientHelper.SendAlarmMessageToServerWithResponse(queueItem.AlarmMessageEvent, queueItem.IPNumber, queueItem.PortNumber))
            {
                return false;
            }

            Dequeue();

            Storage.DeleteItem(queueItem);
            return true;
        }

        int IAlarmCallThreader.PortNumber
        {
            get { return PortNumber; }
            set { PortNumber = value; }
        }

        int IAlarmCallThreader.MaxQueueLength
        {
            get { return MaxQueueLength; }
            set { MaxQueueLength = value; }
        }

        void IAlarmCallThreader.Start()
        {
            Start();
        }

        bool IAlarmCallThreader.HandleQueuedObject(object obj)
        {
            return HandleQueuedObject(obj);
        }

        void IAlarmCallThreader.FillQueueWithStorageItems()
        {
            FillQueueWithStorageItemsFromDb();
        }
    }
}
