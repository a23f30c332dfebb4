/*
 * Contract for a worker on a port with a capped queue, which is refilled from storage and handled
 * one object at a time.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAlarmCallThreader
    {
        int PortNumber { get; set; }

        int MaxQueueLength { get; set; }

        void Start();

        bool HandleQueuedObject(object queuedObject);
        void FillQueueWithStorageItems();
    }
}
