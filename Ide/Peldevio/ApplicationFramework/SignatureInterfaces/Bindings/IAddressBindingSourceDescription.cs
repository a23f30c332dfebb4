using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Bindings
{
    /// <summary>
    /// The source of an address binding: the full name of the data item and its address.
    /// </summary>
    public interface IAddressBindingSourceDescription
    {
        string FullName { get; }

        IAddressDescriptor AddressDescriptor { get; }
    }
}
