using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// An interface that helps out with the VisualHelper class to allow the helper to find items of any
    /// type using the same helper functions but to allow each area to define what it looks for in a visual.
    /// Provides hookpoints for the find methods.
    /// </summary>
    public interface IFinderMatchVisualHelper
    {
        /// <summary>
        /// Gets or sets a value indicating whether we should stop our search after the first match is found.
        /// </summary>
        bool StopAfterFirst { get; set; }

        /// <summary>
        /// The Method that does the actual matching on a given item
        /// </summary>
        /// <param name="item">The particular UI element we will check to see if it matches what we're looking for.</param>
        bool DoesMatch(Visual item);
    }
}
