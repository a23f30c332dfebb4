using Peldevio.ApplicationFramework.Storage.Common;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITransferAlarmStorableItem : ITransferAlarmEventBase, IStorableItem
    {
        //PublicFields, for later Ldm Processing (Transfer from one HMI to another)
        bool ToBeDistributed { get; set; }

        /// <summary>
        /// The address is kept as a string, so either IPv4 or IPv6 text fits.
        /// </summary>
        string IPAddress { get; set; }       
    }
}
