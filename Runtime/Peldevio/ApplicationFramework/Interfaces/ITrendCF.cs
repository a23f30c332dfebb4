using System;
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing.Design;
using Peldevio.ApplicationFramework.Controls;
using System.Drawing.Drawing2D;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for the compact framework trend control
    /// </summary>
    public interface ITrendCF : ITrendCanvas
    {
        /// <summary>
        /// Gets the time span.
        /// </summary>
        /// <value>The time range.</value>
        TimeSpan TimeRange
        {
            // The length of time shown on the time axis.
            get;
            set;
        }

        /// <summary>
        /// Gets the time offset (how far should the trend be viewed)
        /// </summary>
        /// <value>The time offset.</value>
        TimeSpan TimeOffset
        {
            // Moves the view back from the present; zero shows the latest data.
            get;
            set;
        }

        /// <summary>
        /// Gets the interval between samplings in milliseconds.
        /// </summary>
        /// <value>
        /// The sampling interval in milliseconds.
        /// </value>
        TimeSpan SamplingInterval
        {
            // The comment says milliseconds, but the type is TimeSpan, so any unit works.
            get;
            set;
        }

        /// <summary>
        /// Gets the AxisItems.
        /// </summary>
        ICurveList Curves
        {
            // Curves drawn by this trend.
            get;
        }

        /// <summary>
        /// Gets or sets the number of major ticks on the value axis.
        /// </summary>
        int ValueScaleMajorTickCount
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the number of minor ticks on the value axis.
        /// </summary>
        int ValueScaleMinorTickCount
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the logger.
        /// </summary>
        /// <value>The logger.</value>
        ITrendDataLogger DataLogger
        {
            // Source of the history data for the curves; the trend is tied to it by
            // DataLoggerName.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the data logger.
        /// </summary>
        /// <value>The name of the data logger.</value>
        string DataLoggerName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to store buffered data to a the current logger.
        /// </summary>
        /// <value>
        /// <c>true</c> if [store history]; otherwise, <c>false</c>.
        /// </value>
        bool StoreHistory
        {
            // true writes buffered samples to the logger when the trend has one.
            get;
            set;
        }

        /// <summary>
        /// Invokes the update curves method.
        /// </summary>
        void InvokeUpdateCurves();

        /// <summary>
        /// Starts sampling data.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop sampling data.
        /// </summary>
        void Stop();

        #region Trend Legend

        /// <summary>
        /// Show a legend in a ToolBar.
        /// </summary>
        void ShowLegend();

        /// <summary>
        /// Show a legend on a specific position on the screen
        /// </summary>
        void ShowLegend(int xPos, int yPos);
        #endregion

        #region History
        /// <summary>
        /// Shows the history.
        /// </summary>
        /// <param name="trendHistoryMode">The trend history mode.</param>
        void ShowHistory(string trendHistoryMode);
        #endregion

        #region Data source dispatching
        /// <summary>
        /// Data is ready for presentation
        /// </summary>
        void DataReady();
        #endregion


        void CloseTrendLegend();

        /// <summary>
        /// Returns the curve sample at or near time, for example under the hair needle.
        /// </summary>
        ILogData GetLogItemAtTime(ICurve curve, DateTime time);

        /// <summary>
        /// Invalidates the object.
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Gets the trend legend settings
        /// </summary>
        ITrendLegendSettings TrendLegendSettings
        {
            get;
        }
    }

    /// <summary>
    /// Properties and methods of a trend control without dependencies to the compact framework.
    /// </summary>
    public interface ITrendCanvas
    {

        /// <summary>
        /// Bounds of the value and time axes, held as doubles.
        /// </summary>
        double ValueScaleMaximum
        {
            get;
            set;
        }

        double ValueScaleMinimum
        {
            get;
            set;
        }

        double TimeScaleMaximum
        {
            get;
            set;
        }

        double TimeScaleMinimum
        {
            get;
            set;
        }

        /// <summary>
        /// Drawable width, which sets how many time ticks fall on one pixel.
        /// </summary>
        double CanvasWidth
        {
            get;
        }

    }
}
