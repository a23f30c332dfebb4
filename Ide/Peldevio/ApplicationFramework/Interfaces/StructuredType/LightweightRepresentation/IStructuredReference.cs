using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation
{
    /// <summary>
    /// A structured tag to be imported, of a structured type (StructuredReference implements it).
    /// </summary>
    public interface IStructuredReference : ITagImportReference
    {
        IStructuredTypeInfo ReferenceType { get; set; }
    }
}
