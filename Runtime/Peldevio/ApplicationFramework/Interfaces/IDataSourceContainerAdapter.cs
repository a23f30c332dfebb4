using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// IDataSourceContainerAdapter
    /// </summary>
    public interface IDataSourceContainerAdapter
    {
        /// <summary>
        /// Get the adapted object from the internal sources
        /// </summary>
        object AdaptedObject { get; }

        /// <summary>
        /// Gets if the adapter is active
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool IsActive { get; set; }

        /// <summary>
        /// Internal ID for the Data Source Containier adapter
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string ID { get; }
    }
}
