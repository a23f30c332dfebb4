/*
 * A trend viewer builds on ITrendViewerCanvas, which holds the scale limits and canvas size. On
 * top of that it adds a time range and offset, curves, tick counts, and legend handling with its
 * settings. It also offers calls to invalidate or recreate the work area and to update the curves.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITrendViewerCF : ITrendViewerCanvas
    {
        TimeSpan TimeRange { get; set; }
        TimeSpan TimeOffset { get; set; }
        /// <summary>
        /// UpdateInterval is read-only here, while TimeRange and TimeOffset are settable.
        /// </summary>
        int UpdateInterval { get; }
        ICurveList Curves { get;  }
        string FullName { get; }
        int ValueScaleMajorTickCount { get; set; }
        int ValueScaleMinorTickCount { get; set; }
        void ShowHistory(string trendHistoryMode);
        void ShowLegend();
        void ShowLegend(int xPos, int yPos);
        void CloseTrendLegend();
        ITrendViewerLegendSettings TrendViewerLegendSettings { get; }
        string FontFamily { get; }
        void InvalidateWorkArea();
        void RecreateWorkArea();
        void UpdateCurves();
    }

    /// <summary>
    /// Canvas size is read-only; the value and time scale minimum and maximum are settable doubles.
    /// </summary>
    public interface ITrendViewerCanvas
    {
        double ValueScaleMaximum { get; set; }
        double ValueScaleMinimum { get; set; }
        double TimeScaleMaximum { get; set; }
        double TimeScaleMinimum { get; set; }
        double CanvasWidth { get; }
        double CanvasHeight { get; }
    }
}
