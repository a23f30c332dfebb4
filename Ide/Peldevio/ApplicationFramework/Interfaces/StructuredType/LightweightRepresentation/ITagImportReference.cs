using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation
{
    /// <summary>
    /// A tag to be imported: a primitive (IPrimitiveReference) or a structured one (IStructuredReference),
    /// known by its name (the tag service checks a batch of them for unique names).
    /// </summary>
    public interface ITagImportReference : IName
    {
        IAddressDescriptor AddressDescriptor { get; set; }
    }
}
