using System.Windows;

namespace Peldevio.ApplicationFramework.Common.WindowManagement
{
    /// <summary>
    /// Represents a mechanism that associates a <see cref="View"/> with a
    /// <see cref="Region"/> .
    /// </summary>
    public interface IRegionAdapter
    {
        /// <summary>
        /// Represents a location for displaying views on the UI.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="view">The UI element whose data context should be bound to the region manager.</param>
        void Adapt(FrameworkElement region, FrameworkElement view);
    }
}
