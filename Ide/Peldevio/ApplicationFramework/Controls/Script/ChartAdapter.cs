/*
 * Exposes a chart to scripts as a flat set of members that forward to the adapted object cast to
 * Chart.IChart. Each property and method reads or writes the chart directly, and the adapter keeps
 * no state of its own beyond what RenderableAdapter supplies. Color properties translate between
 * the System.Drawing colors that scripts use and the WPF brushes that the chart holds. Setters
 * wrap the color in a SolidColorBrush, and getters convert the brush back and take its start
 * color. IsPublicAccessible depends only on whether an HMI component is registered.
 */
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Script;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ChartAdapter : RenderableAdapter, IChartAdapter, IPublicAccessibleAdapter
    {
        /// <summary>
        /// This is a hard cast, so an adapted object that is not a Chart.IChart makes every member
        /// throw InvalidCastException. A null adapted object casts to null and then fails with
        /// NullReferenceException on member access.
        /// </summary>
        private Chart.IChart Chart => (Chart.IChart) this.AdaptedObject;

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsActive
        {
            // The value is passed through without validation or caching, so a read after a write
            // returns whatever the chart reports.
            get => this.Chart.IsActive;
            set => this.Chart.IsActive = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ZoomIn()
        {
            // The step size and limits of zooming, like those of the pan methods below, are
            // decided by the chart; the adapter adds no bounds checks.
            this.Chart.ZoomIn();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ZoomOut()
        {
            this.Chart.ZoomOut();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ResetView()
        {
            // The call is delegated as is; any interplay with the axis minimum and maximum
            // properties is handled inside the chart.
            this.Chart.ResetView();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void PanLeft()
        {
            this.Chart.PanLeft();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void PanRight()
        {
            this.Chart.PanRight();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void PanUp()
        {
            this.Chart.PanUp();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void PanDown()
        {
            this.Chart.PanDown();
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsY1AxisVisible
        {
            get => this.Chart.IsY1AxisVisible;
            set => this.Chart.IsY1AxisVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsY2AxisVisible
        {
            get => this.Chart.IsY2AxisVisible;
            set => this.Chart.IsY2AxisVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsY1AxisAutomatic
        {
            // Each axis value is forwarded on its own. Whether the manual Y1 minimum and maximum
            // take effect while this is true is up to the chart.
            get => this.Chart.IsY1AxisAutomatic;
            set => this.Chart.IsY1AxisAutomatic = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsY2AxisAutomatic
        {
            get => this.Chart.IsY2AxisAutomatic;
            set => this.Chart.IsY2AxisAutomatic = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Y1AxisMaximum
        {
            // There is no check that the minimum stays below the maximum. For example, setting 10
            // as the maximum while the minimum is 20 is passed on unchanged.
            get => this.Chart.Y1AxisMaximum;
            set => this.Chart.Y1AxisMaximum = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Y1AxisMinimum
        {
            get => this.Chart.Y1AxisMinimum;
            set => this.Chart.Y1AxisMinimum = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Y2AxisMaximum
        {
            get => this.Chart.Y2AxisMaximum;
            set => this.Chart.Y2AxisMaximum = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double Y2AxisMinimum
        {
            get => this.Chart.Y2AxisMinimum;
            set => this.Chart.Y2AxisMinimum = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double XAxisMaximum
        {
            // The X range is forwarded the same way, with no ordering or range check between
            // XAxisMaximum and XAxisMinimum.
            get => this.Chart.XAxisMaximum;
            set => this.Chart.XAxisMaximum = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public double XAxisMinimum
        {
            get => this.Chart.XAxisMinimum;
            set => this.Chart.XAxisMinimum = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsXAxisVisible
        {
            get => this.Chart.IsXAxisVisible;
            set => this.Chart.IsXAxisVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsXAxisAutomatic
        {
            get => this.Chart.IsXAxisAutomatic;
            set => this.Chart.IsXAxisAutomatic = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public Chart.ISeriesList Series => this.Chart.Series;

        [EditorBrowsable(EditorBrowsableState.Always)]
        public Chart.ChartType ChartType
        {
            get => this.Chart.ChartType;
            set => this.Chart.ChartType = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color ScaleColor
        {
            get
            {
                // The as-cast yields null when the chart holds something other than a WPF Brush,
                // and the null-conditional chain then ends in Color.Empty instead of throwing. A
                // null result from ConvertToBrushCF also gives Color.Empty.
                System.Windows.Media.Brush brushCf = this.Chart.ScaleColor as System.Windows.Media.Brush;
                var brushFx = brushCf?.ConvertToBrushCF();
                // Only the converted brush's StartColor is returned; no other brush detail is
                // exposed through this property.
                Color colorCf = brushFx?.StartColor ?? Color.Empty;
                return colorCf;
            }
            // Every assignment creates a new SolidColorBrush, which replaces whatever kind of
            // brush the chart held before.
            set => this.Chart.ScaleColor = new System.Windows.Media.SolidColorBrush(value.ConvertToFXColor());
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color XAxisGridColor
        {
            get
            {
                // This uses the same conversion as ScaleColor, so a brush of an unexpected type
                // reads as Color.Empty.
                System.Windows.Media.Brush brushCf = this.Chart.XAxisGridColor as System.Windows.Media.Brush;
                var brush = brushCf?.ConvertToBrushCF();
                Color color = brush?.StartColor ?? Color.Empty;
                return color;
            }
            // The setter writes a fresh solid brush, so a color read back afterwards comes from
            // that brush's StartColor.
            set => this.Chart.XAxisGridColor = new System.Windows.Media.SolidColorBrush(value.ConvertToFXColor());
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color Y1AxisGridColor
        {
            get
            {
                // The Y1 grid color follows the same null-tolerant path, falling back to
                // Color.Empty.
                System.Windows.Media.Brush brushCf = this.Chart.Y1AxisGridColor as System.Windows.Media.Brush;
                var brush = brushCf?.ConvertToBrushCF();
                Color color = brush?.StartColor ?? Color.Empty;
                return color;
            }
            set => this.Chart.Y1AxisGridColor = new System.Windows.Media.SolidColorBrush(value.ConvertToFXColor());
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public Color Y2AxisGridColor
        {
            get
            {
                // The Y2 grid color follows the same null-tolerant path, falling back to
                // Color.Empty.
                System.Windows.Media.Brush brushCf = this.Chart.Y2AxisGridColor as System.Windows.Media.Brush;
                var brush = brushCf?.ConvertToBrushCF();
                Color color = brush?.StartColor ?? Color.Empty;
                return color;
            }
            set => this.Chart.Y2AxisGridColor = new System.Windows.Media.SolidColorBrush(value.ConvertToFXColor());
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsXAxisGridVisible
        {
            get => this.Chart.IsXAxisGridVisible;
            set => this.Chart.IsXAxisGridVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsY1AxisGridVisible
        {
            get => this.Chart.IsY1AxisGridVisible;
            set => this.Chart.IsY1AxisGridVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsY2AxisGridVisible
        {
            get => this.Chart.IsY2AxisGridVisible;
            set => this.Chart.IsY2AxisGridVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsScaleVisible
        {
            get => this.Chart.IsScaleVisible;
            set => this.Chart.IsScaleVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsLegendVisible
        {
            get => this.Chart.IsLegendVisible;
            set => this.Chart.IsLegendVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsHeaderVisible
        {
            get => this.Chart.IsHeaderVisible;
            set => this.Chart.IsHeaderVisible = value;
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public string Header
        {
            get => this.Chart.Header;
            // The header text is forwarded as given, so null or empty strings reach the chart
            // untouched.
            set => this.Chart.Header = value;
        }

        /// <summary>
        /// This is evaluated on every read, so the answer changes if the HMI component is
        /// registered or cleared later.
        /// </summary>
        public bool IsPublicAccessible => AppComponents.AppComponentCF.HMI != null;
    }
}
