using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.SignatureInterfaces.Bindings
{
    /// <summary>
    /// An address of a controller: the address within the controller and the controller's name.
    /// </summary>
    public interface IIxAddressDescriptorIde
    {
        IAddressDescriptor AddressDescriptor { get; }

        string ControllerName { get; }
    }
}
