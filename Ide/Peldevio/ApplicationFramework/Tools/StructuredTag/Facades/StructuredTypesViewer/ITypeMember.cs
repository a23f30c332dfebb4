using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer
{
    /// <summary>
    /// Type Member interface.
    /// </summary>
    public interface ITypeMember : IName
    {
        /// <summary>
        /// Gets controller name.
        /// </summary>
        string ControllerName { get; }

        /// <summary>
        /// Gets unique identifier.
        /// </summary>
        string UniqueIdentifier { get; }

        /// <summary>
        /// Gets iX type.
        /// </summary>
        string iXType { get; }
    }
}
