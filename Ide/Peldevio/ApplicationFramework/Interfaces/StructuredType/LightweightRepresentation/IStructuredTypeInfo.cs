using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation
{
    /// <summary>
    /// The contract StructuredTypeInfo implements; the members its callers use.
    /// </summary>
    public interface IStructuredTypeInfo
    {
        string TypeName { get; set; }
        ITagImportReference[] Members { get; }
        IAddressDescriptor AddressDescriptor { get; set; }
        void AddMember(ITagImportReference member);
        IStructuredTypeInfo BaseType { get; set; }
    }
}
