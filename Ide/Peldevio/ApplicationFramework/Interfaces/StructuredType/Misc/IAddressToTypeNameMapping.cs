using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc
{
    /// <summary>
    /// Lookup from a controller address to a structured type name.
    /// </summary>
    public interface IAddressToTypeNameMapping
    {
        void AddMapping(IIxAddressDescriptorIde ixControlAddress, string typeName);

        bool HasMapping(IIxAddressDescriptorIde ixControlAddress);

        string GetTypeName(IIxAddressDescriptorIde ixControlAddress);
    }
}
