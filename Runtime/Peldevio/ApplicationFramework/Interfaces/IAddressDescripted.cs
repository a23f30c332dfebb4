using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An object that is described by an address descriptor
    /// </summary>
    public interface IAddressDescripted
    {
        /// <summary>
        /// Gets or sets the address descriptor
        /// </summary>
        IAddressDescriptor AddressDescriptor { get; set; }
    }
}
