using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer
{
    /// <summary>
    /// Type Entity interface.
    /// </summary>
    public interface ITypeEntity : ITypeMember, IName
    {
        /// <summary>
        /// Gets base type.
        /// </summary>
        ITypeReference BaseType { get; }

        /// <summary>
        /// Gets children.
        /// </summary>
        IEnumerable<ITypeMember> Children { get; }

        /// <summary>
        /// Gets structured children.
        /// </summary>
        IEnumerable<ITypeReference> StructuredChildren { get; }
    }
}
