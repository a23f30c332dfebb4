/*
 * An alarm event that can be stored in the database, plus a distribution flag and an IP address.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITransferAlarmDBItem : ITransferAlarmEvent, IDatabaseItem
    {
        bool ToBeDistributed
        {
            get;
            set;
        }
        string IPAddress
        {
            get;
            set;
        }
    }
}
