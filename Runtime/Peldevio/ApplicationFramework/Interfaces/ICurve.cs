namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Contains information about a curve to display in Trend Viewer.
    /// A curve corresponds to a data item being displayed.
    /// </summary>
    public interface ICurve : ICloneable
    {
        /// <summary>
        /// Gets or sets the name of the curve.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the color used to display the curve.
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// Gets or sets the thickness of the curve.
        /// </summary>
        double Thickness { get; set; }

        /// <summary>
        /// Gets or sets the name of a value that contains the minimum range of
        /// a value scale for this curve.
        /// </summary>
        string ValueScaleMinimumDataConnection { get; set; }

        /// <summary>
        /// Gets or sets the name of a value that contains the maximum range of
        /// a value scale for this curve.
        /// </summary>
        string ValueScaleMaximumDataConnection { get; set; }

        /// <summary>
        /// Gets or sets the maximum range of a value scale for this curve, if no
        /// value is specified by ValueScaleMaximumDataConnection.  Otherwise this
        /// property will return the value of the connected value.
        /// This is used internally.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        double ValueScaleMaximum { get; set; }

        /// <summary>
        /// Gets or sets the minimum range of a value scale for this curve, if no
        /// value is specified by ValueScaleMinimumDataConnection.  Otherwise this
        /// property will return the value of the connected value.
        /// This is used internally.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        double ValueScaleMinimum { get; set; }

        /// <summary>
        /// Gets or sets if the curve is visible.
        /// This is used internally.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        bool IsVisible { get; set; }

        /// <summary>
        /// This function is called by Trend Viewer to add a sample to the 
        /// curve.
        /// </summary>
        /// <param name="dateTime">The timestamp for the sample.</param>
        /// <returns>True if a new sample was added.</returns>
        bool Update(DateTime dateTime);

        /// <summary>
        /// This function is called by Trend Viewer to initialize a curve with
        /// historical data.
        /// </summary>
        /// <param name="logDataList">A list of log data to update the curve with.</param>
        /// <param name="endTime">The time for the last sample in the list.</param>
        void UpdateWithHistoricalData(IList<ILogData> logDataList, DateTime endTime);

        /// <summary>
        /// This function returns the curve value at a specific time.
        /// </summary>
        object GetCurveValueAtTime(DateTime time);

        /// <summary>
        /// This function draws the curve using the specified time range.
        /// </summary>
        /// <param name="firstTime">The first time (in Ticks) to draw.</param>
        /// <param name="lastTime">The last time (in Ticks) to draw.</param>
        void DrawSample(int firstTime, int lastTime);

        /// <summary>
        /// Gets the DataSource.
        /// </summary>
        IValue DataSource { get; }

        /// <summary>
        /// Gets the Width, which determines points that are collected by the curve.
        /// </summary>
        double Width { get; }

        /// <summary>
        /// Gets or sets the DataSource's name.
        /// </summary>
        string DataSourceName { get; set; }

        /// <summary>
        /// Gets or sets the ExpressionName if an expression is being used, otherwise null
        /// </summary>
        string ExpressionName { get; set; }

        /// <summary>
        /// Event indicating that a new curve sample has been set.
        /// </summary>
        event EventHandler RepaintNeeded;
    }
}
