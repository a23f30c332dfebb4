using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation
{
    /// <summary>
    /// A tag to be imported: a primitive (IPrimitiveReference) or a structured one (IStructuredReference).
    /// </summary>
    public interface ITagImportReference
    {
        string Name { get; set; }
        IAddressDescriptor AddressDescriptor { get; set; }
    }
}
