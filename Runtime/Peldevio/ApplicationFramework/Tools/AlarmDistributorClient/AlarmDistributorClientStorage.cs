/*
 * Holds the one alarm storage used on the client side, named "TransferAlarmClient", and creates it
 * on first access with the current MaxQueueLength.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorClient
{
    public static class AlarmDistributorClientStorage
    {
        private const string storageName = "TransferAlarmClient";
        private static IAlarmDistributorStorage storage;
        private static int internalMaxQueueLength;

        static AlarmDistributorClientStorage()
        {
            MaxQueueLength = 200;
        }

        /// <summary>
        /// Before the storage exists, the value is only remembered and used when the storage is
        /// created; afterwards it is also written to the storage's MaxStoredItems. The static
        /// constructor runs while storage is still null, so its 200 only sets the initial size.
        /// </summary>
        public static int MaxQueueLength
        {
            get
            {
                return internalMaxQueueLength;
            }
            set
            {
                internalMaxQueueLength = value;
                if (storage != null)
                {
                    storage.MaxStoredItems = internalMaxQueueLength;
                }
            }
        }

        public static IAlarmDistributorStorage Storage
        {
            get
            {
                return storage ?? (storage = new AlarmDistributorStorage(storageName, MaxQueueLength));
            }
        }
    }
}
