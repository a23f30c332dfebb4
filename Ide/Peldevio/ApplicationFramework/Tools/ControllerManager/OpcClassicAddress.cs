/*
 * Wraps one OPC Classic address string and returns it unchanged through each of its
 * IAddressDescriptor members.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    public class OpcClassicAddress : IAddressDescriptor
    {
        private string m_OpcAddress;

        public string Address
        {
            get { return m_OpcAddress; }
            set { m_OpcAddress = value; }
        }

        /// <summary>
        /// Leaves Address null until it is set.
        /// </summary>
        public OpcClassicAddress()
        {

        }

        public OpcClassicAddress(string address)
        {
            Address = address;
        }
        #region IAddressDescriptor Members

        /// <summary>
        /// The ix character is ignored, so any value returns the same stored address, just as
        /// DisplayAddress and UniqueIdentifier do.
        /// </summary>
        string IAddressDescriptor.GetIxControlAddress(char ix)
        {
            return Address;
        }

        string IAddressDescriptor.DisplayAddress
        {
            get { return Address; }
        }

        string IAddressDescriptor.UniqueIdentifier
        {
            get { return Address; }
        }
        #endregion
    }
}
