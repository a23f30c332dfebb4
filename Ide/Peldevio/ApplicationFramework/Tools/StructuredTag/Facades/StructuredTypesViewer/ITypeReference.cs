using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer
{
    /// <summary>
    /// Type Reference interface.
    /// </summary>
    public interface ITypeReference : IName
    {
        /// <summary>
        /// Gets type name.
        /// </summary>
        string TypeName { get; }
    }
}
