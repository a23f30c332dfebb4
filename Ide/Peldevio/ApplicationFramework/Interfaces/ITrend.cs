using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the basic functionality for a Trend in CE or PC.
    /// </summary>
    public interface ITrend : ITrendCF, ITrendCanvas
    {
        /// <summary>
        /// The trend's name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Uses WPF Visibility, so Collapsed and Hidden are both possible as well as Visible.
        /// </summary>
        Visibility GridVisible { get; set; }

        /// <summary>
        /// How many major tick marks the time axis shows.
        /// </summary>
        int TimeScaleMajorTickCount { get; set; }

        /// <summary>
        /// Add a new Curve to the Trend.
        /// </summary>
        /// <param name="curve">The Curve to be added.</param>
        /// <returns>The Curve that was added.</returns>
        ICurve AddNewCurve(ICurve curve);

        /// <summary>
        /// Remove a Curve from the Trend.
        /// </summary>
        /// <param name="curve">The Curve to remove.</param>
        /// <returns>true if the Curve was removed, false if it was not possible to remove.</returns>
        bool RemoveCurve(ICurve curve);
    }
}
