/*
 * A mutable holder that pairs one transferred alarm event with an IP address string and a port
 * number, with no checks on either.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public sealed class AlarmDistributorStorageItem
    {
        public ITransferAlarmEvent AlarmMessageEvent
        {
            get;
            set;
        }

        public string IPNumber
        {
            get;
            set;
        }

        public int PortNumber
        {
            get;
            set;
        }
    }
}
