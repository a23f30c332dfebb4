/*
 * Contract for persisting alarm items under a table name: save and delete each come in two forms,
 * one for storage items and one for transferable storable items, with a cap on stored items.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmDistributorStorage
    {
        string TableName { get; }

        int PortNumber { get; set; }

        int MaxStoredItems { get; set; }

        void DeleteItem(AlarmDistributorStorageItem storageItem);

        void DeleteItem(ITransferAlarmStorableItem transferAlarmStorableItem);

        void SaveItem(AlarmDistributorStorageItem storageItem);

        void SaveItem(ITransferAlarmStorableItem transferAlarmStorableItem);

        IEnumerable<AlarmDistributorStorageItem> GetItemsToBeDistributed();
        IEnumerable<ITransferAlarmStorableItem> GetTransferAlarmStorableItems();
    }
}
