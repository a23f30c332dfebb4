using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Services
{
    /// <summary>
    /// What the structured type and structured tag services share.
    /// </summary>
    public interface IStructuredService
    {
        /// <summary>
        /// The members of the type and of the types it derives from.
        /// </summary>
        IEnumerable<ITagImportReference> GetAllMembersThroughInheritanceHierarchy(IStructuredTypeInfo structuredTypeInfo);
    }
}
