using Color = System.Drawing.Color;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// Contains methodes and properties which are used for Online-Mode and exposed via the RenderableCFAdapter to the project
    /// </summary>
    public class ChartCFAdapter : Peldevio.ApplicationFramework.Controls.Script.RenderableCFAdapter, IChartAdapter, Peldevio.ApplicationFramework.Interfaces.IPublicAccessibleAdapter
    {
        /// <summary>
        /// Gets/Sets Scale-Color
        /// </summary>
        /// <returns>Color of Scale</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Color ScaleColor { get { return (Color)this.Chart.ScaleColor; } set { this.Chart.ScaleColor = value; } }
        /// <summary>
        /// Gets/Sets XAxisGrid-Color
        /// </summary>
        /// <returns>Color of XAxisGrid</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Color XAxisGridColor { get { return (Color)this.Chart.XAxisGridColor; } set { this.Chart.XAxisGridColor = value; } }
        /// <summary>
        /// Gets/Sets Y1AxisGrid-Color
        /// </summary>
        /// <returns>Color of Y1AxisGrid</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Color Y1AxisGridColor { get { return (Color)this.Chart.Y1AxisGridColor; } set { this.Chart.Y1AxisGridColor = value; } }
        /// <summary>
        /// Gets/Sets Y2AxisGrid-Color
        /// </summary>
        /// <returns>Color of Y2AxisGrid</returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Color Y2AxisGridColor { get { return (Color)this.Chart.Y2AxisGridColor; } set { this.Chart.Y2AxisGridColor = value; } }

        private IChart Chart
        {
            // Every member of this adapter requires the adapted object to implement IChart;
            // otherwise the cast throws on first use.
            get { return (IChart)(object)this.AdaptedObject; }
        }

        #region IChartAdapter

        /// <summary>
        /// Get or set the chart's IsActive
        /// </summary>
        /// <value>The chart's IsActive value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsActive { get { return Chart.IsActive; } set { Chart.IsActive = value; } }
        /// <summary>
        /// Zooms in the chart.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ZoomIn()
        {
            this.Chart.ZoomIn();
        }
        /// <summary>
        /// Zooms out the chart.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ZoomOut()
        {
            this.Chart.ZoomOut();
        }
        /// <summary>
        /// Resets the view of the chart to standard values.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void ResetView()
        {
            this.Chart.ResetView();
        }
        /// <summary>
        /// Pans the chart left.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void PanLeft()
        {
            this.Chart.PanLeft();
        }
        /// <summary>
        /// Pans the chart right.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void PanRight()
        {
            this.Chart.PanRight();
        }
        /// <summary>
        /// Pans the chart up.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void PanUp()
        {
            this.Chart.PanUp();
        }
        /// <summary>
        /// Pans the chart down.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void PanDown()
        {
            this.Chart.PanDown();
        }

        #region get y1/y2 axis properties and set values
        /// <summary>
        /// Get or set the chart's IsY1AxisVisible
        /// </summary>
        /// <value>The chart's IsY1AxisVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsY1AxisVisible { get { return Chart.IsY1AxisVisible; } set { Chart.IsY1AxisVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsY2AxisVisible
        /// </summary>
        /// <value>The chart's IsY2AxisVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsY2AxisVisible { get { return Chart.IsY2AxisVisible; } set { Chart.IsY2AxisVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsY1AxisAutomatic
        /// </summary>
        /// <value>The chart's IsY1AxisAutomatic value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsY1AxisAutomatic { get { return Chart.IsY1AxisAutomatic; } set { Chart.IsY1AxisAutomatic = value; } }
        /// <summary>
        /// Get or set the chart's IsY2AxisAutomatic
        /// </summary>
        /// <value>The chart's IsY2AxisAutomatic value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsY2AxisAutomatic { get { return Chart.IsY2AxisAutomatic; } set { Chart.IsY2AxisAutomatic = value; } }
        /// <summary>
        /// Get or set the chart's Y1AxisMaximum
        /// </summary>
        /// <value>The chart's Y1AxisMaximum value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public double Y1AxisMaximum { get { return Chart.Y1AxisMaximum; } set { Chart.Y1AxisMaximum = value; } }
        /// <summary>
        /// Get or set the chart's Y1AxisMinimum
        /// </summary>
        /// <value>The chart's Y1AxisMinimum value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public double Y1AxisMinimum { get { return Chart.Y1AxisMinimum; } set { Chart.Y1AxisMinimum = value; } }
        /// <summary>
        /// Get or set the chart's Y2AxisMaximum
        /// </summary>
        /// <value>The chart's Y2AxisMaximum value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public double Y2AxisMaximum { get { return Chart.Y2AxisMaximum; } set { Chart.Y2AxisMaximum = value; } }
        /// <summary>
        /// Get or set the chart's Y2AxisMinimum
        /// </summary>
        /// <value>The chart's Y2AxisMinimum value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public double Y2AxisMinimum { get { return Chart.Y2AxisMinimum; } set { Chart.Y2AxisMinimum = value; } }
        #endregion get y1/y2 axis properties and set values

        #region get x axis properties and set values
        /// <summary>
        /// Get or set the chart's XAxisMaximum
        /// </summary>
        /// <value>The chart's XAxisMaximum value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public double XAxisMaximum { get { return Chart.XAxisMaximum; } set { Chart.XAxisMaximum = value; } }
        /// <summary>
        /// Get or set the chart's XAxisMinimum
        /// </summary>
        /// <value>The chart's XAxisMinimum value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public double XAxisMinimum { get { return Chart.XAxisMinimum; } set { Chart.XAxisMinimum = value; } }
        #endregion get x axis properties and set values

        /// <summary>
        /// Get or set the chart's IsXAxisVisible
        /// </summary>
        /// <value>The chart's IsXAxisVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsXAxisVisible { get { return Chart.IsXAxisVisible; } set { Chart.IsXAxisVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsXAxisAutomatic
        /// </summary>
        /// <value>The chart's IsXAxisAutomatic value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsXAxisAutomatic { get { return Chart.IsXAxisAutomatic; } set { Chart.IsXAxisAutomatic = value; } }
        /// <summary>
        /// Get the chart's Series
        /// </summary>
        /// <value>The chart's Series value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ISeriesList Series { get { return Chart.Series; } }
        /// <summary>
        /// Get or set the chart's ChartType
        /// </summary>
        /// <value>The chart's ChartType value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Peldevio.ApplicationFramework.Controls.Chart.ChartType ChartType { get { return Chart.ChartType; } set { Chart.ChartType = value; } }
        /// <summary>
        /// Get or set the chart's IsXAxisGridVisible
        /// </summary>
        /// <value>The chart's IsXAxisGridVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsXAxisGridVisible { get { return Chart.IsXAxisGridVisible; } set { Chart.IsXAxisGridVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsY1AxisGridVisible
        /// </summary>
        /// <value>The chart's IsY1AxisGridVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsY1AxisGridVisible { get { return Chart.IsY1AxisGridVisible; } set { Chart.IsY1AxisGridVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsY2AxisGridVisible
        /// </summary>
        /// <value>The chart's IsY2AxisGridVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsY2AxisGridVisible { get { return Chart.IsY2AxisGridVisible; } set { Chart.IsY2AxisGridVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsScaleVisible
        /// </summary>
        /// <value>The chart's IsScaleVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsScaleVisible { get { return Chart.IsScaleVisible; } set { Chart.IsScaleVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsLegendVisible
        /// </summary>
        /// <value>The chart's IsLegendVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsLegendVisible { get { return Chart.IsLegendVisible; } set { Chart.IsLegendVisible = value; } }
        /// <summary>
        /// Get or set the chart's IsHeaderVisible
        /// </summary>
        /// <value>The chart's IsHeaderVisible value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsHeaderVisible { get { return Chart.IsHeaderVisible; } set { Chart.IsHeaderVisible = value; } }
        /// <summary>
        /// Get or set the chart's Header-text
        /// </summary>
        /// <value>The chart's Header-text value</value>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Header { get { return Chart.Header; } set { Chart.Header = value; } }
        #endregion
        bool Peldevio.ApplicationFramework.Interfaces.IPublicAccessibleAdapter.IsPublicAccessible
        {
            // Always true, so every member of this adapter is open to project scripts.
            get { return true; }
        }
    }
}
