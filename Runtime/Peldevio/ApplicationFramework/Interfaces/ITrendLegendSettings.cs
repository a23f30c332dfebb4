using System.Drawing;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Settings object for the trend legend
    /// </summary>
    public interface ITrendLegendSettings
    {
        /// <summary>
        /// Legend state kept so it can be restored.
        /// </summary>
        bool LegendVisible
        {
            get;
            set;
        }

        Point LegendPosition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the curve visibility.
        /// </summary>
        /// <value>The curve visibility.</value>
        bool[] CurveVisibility
        {
            // One flag per curve, matched to the curves by position.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the hair needle position.
        /// </summary>
        /// <value>
        /// The hair needle position.
        /// </value>
        int HairNeedlePos
        {
            // Pixel position of the hair needle on the chart.
            get;
            set;
        }
    }
}
