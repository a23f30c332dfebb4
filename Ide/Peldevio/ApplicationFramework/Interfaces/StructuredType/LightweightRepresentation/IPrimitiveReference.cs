using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation
{
    /// <summary>
    /// A primitive tag to be imported (PrimitiveReference implements it).
    /// </summary>
    public interface IPrimitiveReference : ITagImportReference
    {
        BEDATATYPE ReferenceType { get; set; }
        AccessRights AccessRight { get; set; }
    }
}
