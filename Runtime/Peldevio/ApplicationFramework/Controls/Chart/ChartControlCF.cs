namespace Peldevio.ApplicationFramework.Controls.Chart
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Core.Api.ProjectOutput;

    /// <summary>
    /// A class for displaying simple one or two dimensional data as pie, bar etc. graphs.
    /// </summary>
    [CopyToOutput("TeeChart.Pocket.dll", false)]
    [ScriptAdapter(typeof(Script.ChartCFAdapter))]
    public class ChartControlCF : RenderableControlCF, IChart, ISupportInitialize
    {
        /// <summary>
        /// The default header value.
        /// </summary>
        public const string DefaultHeader = "Chart";

        private const int MinimumOffset = 2;
        private const int ChartFontDefaultSize = 90;
        private const int MinimumMaximumFontSize = 110;

        private Steema.TeeChart.Pocket.TChart chart;
        private readonly SeriesList series;
        private ChartType chartType;
        private bool isConfigured;
        private bool isActive;
        private Bitmap bitmap;
        private Rectangle bounds;
        private double fontSize;
        private Color foreground;
        private bool isFontBold;
        private bool isFontItalic;
        private bool isFontUnderline;
        private string fontName;

        private double y1AxisMaximum;
        private double y1AxisMinimum;
        private double y2AxisMaximum;
        private double y2AxisMinimum;
        private double xAxisMaximum;
        private double xAxisMinimum;
        private bool isView3D;
        private bool transparent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartControlCF"/> class. 
        /// </summary>
        public ChartControlCF()
        {
            TChartControl chartControl = new TChartControl();
            this.chart = chartControl;
            this.chart.Header.Text = "";
            this.chart.Panel.BevelWidth = 0;
            this.chart.Panel.Visible = false;
            this.chart.Anchor = AnchorStyles.Left |
                                AnchorStyles.Top;

            int count = 0;

            chartControl.Invalidating += this.BlendInvalidated;

            this.chart.Walls.Back.Visible = false;
            this.chart.Walls.Left.Color = Color.Gray;
            this.chart.Walls.Bottom.Color = Color.Gray;
            this.chart.Panel.BevelOuter = Steema.TeeChart.Drawing.BevelStyles.None;

            for (; count < this.chart.Axes.Count; count++)
            {
                this.chart.Axes[count].MinorGrid.Visible = false;
            }

            this.IsView3D = false;

            this.FontName = this.chart.Header.Font.Name;

            this.FontSize = this.chart.Header.Font.Size;

            this.isConfigured = true;

            this.isActive = true;

            this.series = new SeriesList();

            this.IsY2AxisVisible = false;

            this.IsY1AxisVisible = true;

            this.ChartType = ChartType.Bar;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is active.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsActive
        {
            get { return this.isActive; }
            set
            {
                if (this.isActive == value) return;
                this.isActive = value;
                foreach (var serie in this.Series)
                {
                    serie.IsActive = this.isActive;
                }
            }
        }

        /// <summary>
        /// Gets or sets the label for the control.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioLocalizable(true)]
        public string Header
        {
            get { return this.chart == null ? string.Empty : this.chart.Header.Text; }
            set
            {
                if (this.chart == null) return;
                this.chart.Header.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart is 3-D.
        /// </summary>
        /// <value>Default value is false.</value>
        [DefaultValue(false)]
        public bool IsView3D
        {
            get { return this.isView3D; }
            set
            {
                this.isView3D = value;
                this.chart.Aspect.View3D = value;
                if (this.isView3D)
                {
                    this.chart.Aspect.Perspective = 15;
                    this.chart.Aspect.Orthogonal = true;
                    this.chart.Aspect.Elevation = 345;
                    this.chart.Aspect.Rotation = 345;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the X-axis grid lines are visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsXAxisGridVisible
        {
            get { return this.chart.Axes.Bottom.Grid.Visible; }
            set { this.chart.Axes.Bottom.Grid.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y1-axis grid lines are visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsY1AxisGridVisible
        {
            get { return this.chart.Axes.Left.Grid.Visible; }
            set { this.chart.Axes.Left.Grid.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y2-axis grid lines are visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsY2AxisGridVisible
        {
            get { return this.chart.Axes.Right.Grid.Visible; }
            set { this.chart.Axes.Right.Grid.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scale lines are visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsScaleVisible
        {
            get { return this.chart.Axes.Left.AxisPen.Visible; }
            set
            {
                int count = 0;
                while (count < this.chart.Axes.Count)
                {
                    this.chart.Axes[count].Ticks.Visible = value;
                    this.chart.Axes[count].MinorTicks.Visible = value;
                    this.chart.Axes[count].AxisPen.Visible = value;
                    this.chart.Axes[count].Labels.Visible = value;
                    count++;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the legend is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsLegendVisible
        {
            get { return this.chart.Legend.Visible; }
            set { this.chart.Legend.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the header is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsHeaderVisible
        {
            get { return this.chart.Header.Visible; }
            set { this.chart.Header.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y1-axis is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsY1AxisVisible
        {
            get { return this.chart.Axes.Left.Visible; }
            set { this.chart.Axes.Left.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y2-axis is visible.
        /// </summary>
        [DefaultValue(false)]
        public bool IsY2AxisVisible
        {
            get { return this.chart.Axes.Right.Visible; }
            set { this.chart.Axes.Right.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y1-axis is automatically scaled.
        /// </summary>
        [DefaultValue(true)]
        public bool IsY1AxisAutomatic
        {
            get { return this.chart.Axes.Left.Automatic; }
            set
            {
                this.chart.Axes.Left.Automatic = value;
                if (!value)
                {
                    this.chart.Axes.Left.Maximum = CoerceMinimumMaximumValue(this, this.Y1AxisMaximum, (c) => c.Y1AxisMaximum, (c, e) => (e < c.Y1AxisMinimum));
                    this.chart.Axes.Left.Minimum = CoerceMinimumMaximumValue(this, this.Y1AxisMinimum, (c) => c.Y1AxisMinimum, (c, e) => (e > c.Y1AxisMaximum));
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Y2-axis is automatically scaled.
        /// </summary>
        [DefaultValue(true)]
        public bool IsY2AxisAutomatic
        {
            get { return this.chart.Axes.Right.Automatic; }
            set
            {
                this.chart.Axes.Right.Automatic = value;
                if (!value)
                {
                    this.chart.Axes.Right.Maximum = CoerceMinimumMaximumValue(this, this.Y2AxisMaximum, (c) => c.Y2AxisMaximum, (c, e) => (e < c.Y2AxisMinimum));
                    this.chart.Axes.Right.Minimum = CoerceMinimumMaximumValue(this, this.Y2AxisMinimum, (c) => c.Y2AxisMinimum, (c, e) => (e > c.Y2AxisMaximum));
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the maximum bottom scale value for Y1-axis.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(0.0)]
        public double Y1AxisMaximum
        {
            get { return this.y1AxisMaximum; }
            set
            {
                if (this.y1AxisMaximum == value) return;
                this.y1AxisMaximum = value;
                this.chart.Axes.Left.Maximum = CoerceMinimumMaximumValue(this, value, (c) => c.Y1AxisMaximum, (c, e) => (e < c.Y1AxisMinimum));
            }
        }

        /// <summary>
        /// Gets or sets the minimum bottom scale value for Y1-axis.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(0.0)]
        public double Y1AxisMinimum
        {
            get { return this.y1AxisMinimum; }
            set
            {
                if (this.y1AxisMinimum == value) return;
                this.y1AxisMinimum = value;
                this.chart.Axes.Left.Minimum = CoerceMinimumMaximumValue(this, value, (c) => c.Y1AxisMinimum, (c, e) => (e > c.Y1AxisMaximum));
            }
        }

        /// <summary>
        /// Gets or sets the maximum bottom scale value for Y2-axis.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(0.0)]
        public double Y2AxisMaximum
        {
            get { return this.y2AxisMaximum; }
            set
            {
                if (this.y2AxisMaximum == value) return;
                this.y2AxisMaximum = value;
                this.chart.Axes.Right.Maximum = CoerceMinimumMaximumValue(this, value, (c) => c.Y2AxisMaximum, (c, e) => (e < c.Y2AxisMinimum));
            }
        }

        /// <summary>
        /// Gets or sets the minimum bottom scale value for Y2-axis.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(0.0)]
        public double Y2AxisMinimum
        {
            get { return this.y2AxisMinimum; }
            set
            {
                if (this.y2AxisMinimum == value) return;
                this.y2AxisMinimum = value;
                this.chart.Axes.Right.Minimum = CoerceMinimumMaximumValue(this, value, (c) => c.Y2AxisMinimum, (c, e) => (e > c.Y2AxisMaximum));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the X-axis is visible.
        /// </summary>
        [DefaultValue(true)]
        public bool IsXAxisVisible
        {
            get { return this.chart.Axes.Bottom.Visible; }
            set { this.chart.Axes.Bottom.Visible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the X-axis is automatically scaled.
        /// </summary>
        /// <value>Default value is true.</value>
        [DefaultValue(true)]
        public bool IsXAxisAutomatic
        {
            get { return this.chart.Axes.Bottom.Automatic; }
            set
            {
                this.chart.Axes.Bottom.Automatic = value;
                if (!value)
                {
                    this.chart.Axes.Bottom.Maximum = CoerceMinimumMaximumValue(this, this.XAxisMaximum, (c) => c.XAxisMaximum, (c, e) => (e < c.XAxisMinimum));
                    this.chart.Axes.Bottom.Minimum = CoerceMinimumMaximumValue(this, this.XAxisMinimum, (c) => c.XAxisMinimum, (c, e) => (e > c.XAxisMaximum));
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the maximum bottom scale value for X-axis.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(0.0)]
        public double XAxisMaximum
        {
            get { return this.xAxisMaximum; }
            set
            {
                if (this.xAxisMaximum == value) return;
                this.xAxisMaximum = value;
                this.chart.Axes.Bottom.Maximum = CoerceMinimumMaximumValue(this, value, (c) => c.XAxisMaximum, (c, e) => (e < c.XAxisMinimum));
            }
        }

        /// <summary>
        /// Gets or sets the minimum bottom scale value for X-axis.
        /// </summary>
        /// <value>Default value is 0.</value>
        [DefaultValue(0.0)]
        public double XAxisMinimum
        {
            get { return this.xAxisMinimum; }
            set
            {
                if (this.xAxisMinimum == value) return;
                this.xAxisMinimum = value;
                this.chart.Axes.Bottom.Minimum = CoerceMinimumMaximumValue(this, value, (c) => c.XAxisMinimum, (c, e) => (e > c.XAxisMaximum));
            }
        }

        /// <summary>
        /// Gets or sets the chart renderer.
        /// </summary>
        /// <value>Default is <see cref="ChartType.Bar"/>.</value>
        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType
        {
            get { return this.chartType; }
            set
            {
                if (this.chartType == value) return;
                this.chartType = value;
                this.CreateChart();
            }
        }

        /// <summary>
        /// Gets or sets the X-coordinate of the upper-left corner of the control relative to the upper-left corner of its container.
        /// </summary>
        public override int Left
        {
            get { return base.Left; }
            set
            {
                if (base.Left == value) return;
                base.Left = value;
                if (this.isConfigured)
                {
                    this.UpdateBounds();
                }
            }
        }

        /// <summary>Specifies the Y coordinate of the upper-left corner of the control relative to the
        ///             upper-left corner of its container.</summary>
        /// <returns>The Y coordinate of the upper-left corner of the control relative to the upper-left corner of its container.</returns>
        public override int Top
        {
            get { return base.Top; }
            set
            {
                if (base.Top == value) return;
                base.Top = value;
                if (this.isConfigured)
                {
                    this.UpdateBounds();
                }
            }
        }

        [Core.Component.Api.ComponentModel.PeldevioDefaultValue(false)]
        public bool Transparent { get => this.transparent; set => this.transparent = value; }

        /// <summary>
        /// Gets or sets the values of each offset in a given control's indicator. These values are
        /// used in rendering an indicator on the control.
        /// </summary>
        public override ThicknessCF IndicatorMargin
        {
            get { return base.IndicatorMargin == null ? ThicknessCF.Empty : base.IndicatorMargin; }
            set { base.IndicatorMargin = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is in bold style.
        /// The default value is false.
        /// </summary>
        /// <remarks>Valid for the current locale.</remarks>
        [DefaultValue(false)]
        public bool IsBold
        {
            get { return this.isFontBold; }
            set
            {
                if (this.isFontBold == value)
                {
                    return;
                }

                this.isFontBold = value;
                this.UpdateFonts();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is in italic style.
        /// The default value is false.
        /// </summary>
        /// <remarks>Valid for the current locale.</remarks>
        [DefaultValue(false)]
        public bool IsItalic
        {
            get { return this.isFontItalic; }
            set
            {
                if (this.isFontItalic == value)
                {
                    return;
                }

                this.isFontItalic = value;
                this.UpdateFonts();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is in underline style.
        /// The default value is false.
        /// </summary>
        /// <remarks>Valid for the current locale.</remarks>
        [DefaultValue(false)]
        public bool IsUnderline
        {
            get { return this.isFontUnderline; }
            set
            {
                if (this.isFontUnderline == value)
                {
                    return;
                }

                this.isFontUnderline = value;
                this.UpdateFonts();
            }
        }

        /// <summary>
        /// Gets or sets the value of the font name.
        /// </summary>
        public string FontName
        {
            get { return this.fontName; }
            set
            {
                if (this.fontName == value)
                {
                    return;
                }

                this.fontName = value;
                this.UpdateFonts();
            }
        }

        /// <summary>
        /// Gets or sets the scale color.
        /// </summary>
        public Color ScaleColor
        {
            get { return this.chart.Axes.Left.AxisPen.Color; }
            set
            {
                int count = 0;
                while (count < this.chart.Axes.Count)
                {
                    this.chart.Axes[count].AxisPen.Color = value;
                    this.chart.Axes[count].MinorTicks.Color = value;
                    this.chart.Axes[count].Ticks.Color = value;
                    count++;
                }
            }
        }

        /// <summary>
        /// Gets or sets the X-axis grid color.
        /// </summary>
        public Color XAxisGridColor
        {
            get { return this.chart.Axes.Bottom.Grid.Color; }
            set { this.chart.Axes.Bottom.Grid.Color = value; }
        }

        /// <summary>
        /// Gets or sets the Y1-axis grid color.
        /// </summary>
        public Color Y1AxisGridColor
        {
            get { return this.chart.Axes.Left.Grid.Color; }
            set { this.chart.Axes.Left.Grid.Color = value; }
        }

        /// <summary>
        /// Gets or sets the Y2-axis grid color.
        /// </summary>
        public Color Y2AxisGridColor
        {
            get { return this.chart.Axes.Right.Grid.Color; }
            set { this.chart.Axes.Right.Grid.Color = value; }
        }

        /// <summary>
        /// Gets a collection of all series in <see cref="ChartControlCF"/>.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Content)]
        public SeriesList Series
        {
            get { return this.series; }
        }

        /// <summary>
        /// Allows accessing a series directly by index.
        /// </summary>
        /// <param name="index">Series index.</param>
        /// <returns>The series observer at index.</returns>
        public ISeries this[int index]
        {
            get { return this.Series[index]; }
        }

        /// <summary>
        /// Allows accessing a series directly by name.
        /// </summary>
        /// <param name="name">Series name.</param>
        /// <returns>The series observer with matched name.</returns>
        public ISeries this[string name]
        {
            get { return this.Series[name]; }
        }

        /// <summary>
        /// Returns the maximum or minimum value of the chart.
        /// </summary>
        /// <param name="chart">Chart.</param>
        /// <param name="newValue">Max or min value.</param>
        /// <param name="fallBack">Value of the scale.</param>
        /// <param name="test">Check it the Max or Min Value is smaller or bigger than the chart value.</param>
        /// <returns>It returns the original value if Max or Min is ok. Returns fallBackValue if Max is smaller than the Scale or the Min is larger than the scale.</returns>
        public static double CoerceMinimumMaximumValue(object chart, object newValue, Func<IChart, double> fallBack, Func<IChart, double, bool> test)
        {
            return test.Invoke((IChart)chart, (double)newValue) ? fallBack.Invoke((IChart)chart) : (double)newValue;
        }

        /// <summary>
        /// Zooms the chart in.
        /// </summary>
        public void ZoomIn()
        {
            this.chart.Zoom.ZoomPercent(110);
        }

        /// <summary>
        /// Zooms the chart out.
        /// </summary>
        public void ZoomOut()
        {
            this.chart.Zoom.ZoomPercent(90);
        }

        /// <summary>
        /// Cancels all zooming and panning.
        /// </summary>
        public void ResetView()
        {
            this.chart.Zoom.Undo();
        }

        /// <summary>
        /// Pans the chart left.
        /// </summary>
        public void PanLeft()
        {
            if (!this.chart.Zoom.Zoomed) return;
            this.chart.Axes.Bottom.Scroll(10, false);
        }

        /// <summary>
        /// Pans the chart right.
        /// </summary>
        public void PanRight()
        {
            if (!this.chart.Zoom.Zoomed) return;
            this.chart.Axes.Bottom.Scroll(1, false);
        }

        /// <summary>
        /// Pans the chart up.
        /// </summary>
        public void PanUp()
        {
            if (!this.chart.Zoom.Zoomed) return;
            this.chart.Axes.Left.Scroll(1, false);
            this.chart.Axes.Right.Scroll(1, false);
        }

        /// <summary>
        /// Pans the chart down.
        /// </summary>
        public void PanDown()
        {
            if (!this.chart.Zoom.Zoomed) return;
            this.chart.Axes.Left.Scroll(10, false);
            this.chart.Axes.Right.Scroll(10, false);
        }

        /// <summary>
        /// Indicates the beginning of a ChartCF initialization.
        /// </summary>
        protected virtual void BeginInit()
        {
            this.isConfigured = false;
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        protected virtual void EndInit()
        {
            this.isConfigured = true;
            this.chart.Width = (int)(this.Width - this.IndicatorMargin.Left - this.IndicatorMargin.Right);
            this.chart.Height = (int)(this.Height - this.IndicatorMargin.Top - this.IndicatorMargin.Bottom);
            this.UpdateBounds();
            this.UpdateFonts();
            if (this.chart.Width > 0 && this.chart.Height > 0)
            {
                this.bitmap = new Bitmap(this.chart.Width, this.chart.Height);
            }

            this.CreateChart();
        }

        /// <summary>
        /// Gets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        private Rectangle BoundsValue
        {
            get
            {
                if (this.bounds.IsEmpty)
                {
                    this.UpdateBounds();
                }

                return this.bounds;
            }
        }

        /// <summary>
        /// Sets the presentation bounds of the chart.
        /// </summary>
        private void UpdateBounds()
        {
            this.bounds = new Rectangle(this.Left + (int)this.IndicatorMargin.Left, this.Top + (int)this.IndicatorMargin.Top, this.chart.Width, this.chart.Height);
        }

        /// <summary>
        /// Creates the chart.
        /// </summary>
        private void CreateChart()
        {
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode || !this.isConfigured)
            {
                return;
            }

            this.chart.Series.Clear();
            foreach (SeriesCF observer in this.Series)
            {
                Steema.TeeChart.Styles.Series s = this.CreateTypeOfChartSeries(observer);
                this.chart.Series.Add(s);
                observer.UISeries = s;
                observer.FirstPopulated();
            }

            this.MakeSeriesFit();
        }

        /// <summary>
        /// Draws the chart onto the off-screen graphics.
        /// </summary>
        /// <param name="g">The off-screen graphics.</param>
        protected override void DrawIndicator(OffscreenGraphics g)
        {
            if (null == this.bitmap)
            {
                return;
            }

            using (Graphics graphics = Graphics.FromImage(this.bitmap))
            {
                OffscreenGraphics.ConfigureGraphics(graphics);
                graphics.Clear(Color.Fuchsia);
                this.chart.Draw(graphics);
            }

            g.DrawImageTransparent(this.bitmap, this.BoundsValue, Color.Fuchsia);
        }

        /// <summary>
        /// Releases all resources used by <see cref="ChartControlCF"/>.
        /// </summary>
        /// <param name="disposing">If true, will dispose both managed and unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != this.chart)
                {
                    TChartControl componet = this.chart as TChartControl;
                    if (null != componet)
                    {
                        componet.Invalidating -= this.BlendInvalidated;
                    }

                    this.chart.Dispose();
                    this.chart = null;
                }

                if (null != this.bitmap)
                {
                    this.bitmap.Dispose();
                    this.bitmap = null;
                }

                this.Series.DisposeDisposable();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws the background.
        /// </summary>
        /// <param name="g">The canvas graphics.</param>
        public override void DrawBackground(OffscreenGraphics g)
        {
            if (this.Transparent)
            {
                return;
            }

            Rectangle clipBounds = new Rectangle((int)g.CurrentGraphics.ClipBounds.X, (int)g.CurrentGraphics.ClipBounds.Y, (int)g.CurrentGraphics.ClipBounds.Width, (int)g.CurrentGraphics.ClipBounds.Height);
            Rectangle bounds = new Rectangle(this.Left, this.Top, this.Width, this.Height);
            if (!bounds.IntersectsWith(clipBounds))
            {
                return;
            }

            int count = 6;
            this.DrawTransparentCorners(g, count, clipBounds);

            int top = 0;
            int height = count;
            this.DrawBackgroundInRenderableControl(g, clipBounds, false, count, top, bounds.Left + count, top + bounds.Top, bounds.Width - (count << 1), height);
            top += height;
            height = this.Height - count * 2;
            this.DrawBackgroundInRenderableControl(g, clipBounds, false, 0, top, this.Left, top + bounds.Top, bounds.Width, height);
            this.DrawBackgroundInRenderableControl(g, clipBounds, false, count, base.Rectangle.Height - count, bounds.Left + count, bounds.Bottom - count, bounds.Width - (count << 1), count);
        }

        /// <summary>
        /// Handles the <see cref="E:Invalidating" /> event.
        /// A chart inside this control has been invalidated and must be redrawn.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void BlendInvalidated(object sender, EventArgs e)
        {
            this.InvalidateRect(this.BoundsValue);
        }

        /// <summary>
        /// Gets or sets the value of this object.
        /// </summary>
        [Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility(Core.Component.Api.ComponentModel.PeldevioDesignerSerializationVisibility.Hidden)]
        public override double Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Renders the object to the specified <see cref="Graphics"/> object.
        /// </summary>
        /// <param name="graphics"><see cref="Graphics"/> object to render to.</param>
        public void Draw(Graphics graphics)
        {
            if (null == this.chart)
            {
                return;
            }

            this.chart.Width = this.Width;
            this.chart.Height = this.Height;
            this.chart.Draw(graphics);
        }

        /// <summary>
        /// Gets or sets a value indicating the size of Font in pixels.
        /// </summary>
        public double FontSize
        {
            get { return this.fontSize; }
            set
            {
                if (this.fontSize == value) return;
                this.fontSize = value;
                this.UpdateFonts();
            }
        }

        /// <summary>
        /// Gets or sets the color used for the control's foreground.
        /// </summary>
        public System.Drawing.Color Foreground
        {
            get { return this.foreground; }
            set
            {
                if (this.foreground == value) return;
                this.foreground = value;
                this.UpdateFonts();
            }
        }

        /// <summary>
        /// Updates the fonts.
        /// </summary>
        private void UpdateFonts()
        {
            if (!this.isConfigured) return;
            if (string.IsNullOrEmpty(this.FontName) || this.FontSize <= 0) return;

            Font font = null;
            try
            {
                font = TextMeasurementHelper.GetFont(this.FontName, Convert.ToInt32(this.FontSize), this.isFontBold, this.isFontItalic, this.isFontUnderline);
            }
            catch (ArgumentException)
            {
                return;
            }

            var chartFont = new Steema.TeeChart.Drawing.ChartFont(this.chart.Chart, font)
            {
                Color = this.Foreground
            };

            this.chart.Header.Font = chartFont;
            int count = 0;
            while (count < this.chart.Axes.Count)
            {
                this.chart.Axes[count].Title.Font = chartFont;
                this.chart.Axes[count].Labels.Font = chartFont;
                count++;
            }

            Steema.TeeChart.Drawing.ChartFont tmpFont = this.chart.Legend.Font;
            Steema.TeeChart.Drawing.ChartFont newFont = new Steema.TeeChart.Drawing.ChartFont(this.chart.Chart, font);
            newFont.Color = tmpFont.Color;
            this.chart.Legend.Font = newFont;
        }

        /// <summary>
        /// Sets the sample data.
        /// </summary>
        /// <param name="yAxisType">Yaxis type.</param>
        /// <param name="numberOfSamples">Number of samples.</param>
        /// <param name="dataProvider">Sample data provider.</param>
        /// <param name="series">Tee chart series.</param>
        /// <param name="observer">Series observer.</param>
        private void SetSampleData(YAxisTypes yAxisType, int numberOfSamples, SampleDataGenerator dataProvider, Steema.TeeChart.Styles.Series series, ISeries observer)
        {
            dataProvider.NumberOfSamples = numberOfSamples;
            dataProvider.Maximum = SampleDataGenerator.DefaultSeriesMinimumMaximum;
            dataProvider.Minimum = 0;

            if (yAxisType == YAxisTypes.Y1 && !this.IsY1AxisAutomatic)
            {
                dataProvider.Minimum = this.Y1AxisMinimum;
                dataProvider.Maximum = this.Y1AxisMaximum;
            }
            else if (yAxisType == YAxisTypes.Y2 && !this.IsY2AxisAutomatic)
            {
                dataProvider.Minimum = this.Y2AxisMinimum;
                dataProvider.Maximum = this.Y2AxisMaximum;
            }

            double[] values = dataProvider.GenerateSample();
            if (series is Steema.TeeChart.Styles.Pie && observer.ColorSet != null)
            {
                for (int count = 0; count < values.Length; count++)
                {
                    series.Add(values[count], count < observer.ColorSet.Length ? observer.ColorSet[count] : Color.Red);
                }

                return;
            }

            series.Add(values);
        }

        /// <summary>
        /// Creates the sample data.
        /// </summary>
        protected virtual void CreateSampleData()
        {
            Steema.TeeChart.Styles.Series series = null;
            object[] labels = null;
            SampleDataGenerator dataProvider = new SampleDataGenerator();
            this.chart.Series.Clear();
            bool isView3D = this.IsView3D;

            if (this.Series.Count > 0)
            {
                foreach (ISeries observer in this.Series)
                {
                    series = this.CreateTypeOfChartSeries(observer);
                    labels = ((System.Collections.ArrayList)series.Labels).ToArray();
                    ((System.Collections.ArrayList)series.Labels).Clear();
                    this.SetSampleData(observer.YAxisType, observer.GetLowestCommonSize(), dataProvider, series, observer);
                    if (labels != null && labels.Length != 0)
                    {
                        ((System.Collections.ArrayList)series.Labels).AddRange(labels);
                    }

                    series.Marks.Visible = observer.ShowLabels;
                    this.chart.Series.Add(series);
                }
            }
            else
            {
                if (this.IsY1AxisVisible)
                {
                    var y1Axis = this.CreateTypeOfChartSeries();
                    y1Axis.ColorEach = true;
                    ((System.Collections.ArrayList)y1Axis.Labels).Clear();
                    this.SetSampleData(YAxisTypes.Y1, SampleDataGenerator.DefaultSamples, dataProvider, y1Axis, new SeriesCF());
                    this.chart.Series.Add(y1Axis);
                }

                if (this.IsY2AxisVisible)
                {
                    var y2Axis = this.CreateTypeOfChartSeries();
                    y2Axis.VertAxis = Steema.TeeChart.Styles.VerticalAxis.Right;
                    y2Axis.ColorEach = true;
                    ((System.Collections.ArrayList)y2Axis.Labels).Clear();
                    this.SetSampleData(YAxisTypes.Y2, SampleDataGenerator.DefaultSamples, dataProvider, y2Axis, new SeriesCF());
                    this.chart.Series.Add(y2Axis);
                }
            }

            this.IsView3D = isView3D;
        }

        /// <summary>
        /// Updates the labels.
        /// </summary>
        /// <param name="series">The series.</param>
        protected virtual void UpdateLabels(ISeries series)
        {
            var index = this.Series.IndexOf(series);
            if (index < 0)
            {
                return;
            }

            if (null == this.chart)
            {
                return;
            }

            Steema.TeeChart.Styles.Series mappedSeries = this.chart.Series[index];
            ((System.Collections.ArrayList)mappedSeries.Labels).Clear();
            ((System.Collections.ArrayList)mappedSeries.Labels).AddRange(series.Labels);
            mappedSeries.Invalidate();
        }

        /// <summary>
        /// Creates the type of chart series.
        /// </summary>
        /// <returns>A series definer.</returns>
        private Steema.TeeChart.Styles.Series CreateTypeOfChartSeries()
        {
            switch (this.ChartType)
            {
                case ChartType.Area:
                    return new Steema.TeeChart.Styles.Area(this.chart.Chart);
                case ChartType.Bar:
                    return new Steema.TeeChart.Styles.Bar(this.chart.Chart);
                case ChartType.BarJoin:
                    return new Steema.TeeChart.Styles.BarJoin(this.chart.Chart);
                case ChartType.Donut:
                    return new Steema.TeeChart.Styles.Donut(this.chart.Chart);
                case ChartType.FastLine:
                    return new Steema.TeeChart.Styles.FastLine(this.chart.Chart);
                case ChartType.Histogram:
                    return new Steema.TeeChart.Styles.Histogram(this.chart.Chart);
                case ChartType.HorizontalArea:
                    return new Steema.TeeChart.Styles.HorizArea(this.chart.Chart);
                case ChartType.HorizontalLine:
                    return new Steema.TeeChart.Styles.HorizLine(this.chart.Chart);
                case ChartType.Kagi:
                    return new Steema.TeeChart.Styles.Kagi(this.chart.Chart);
                case ChartType.Line:
                    return new Steema.TeeChart.Styles.Line(this.chart.Chart);
                case ChartType.LinePoint:
                    return new Steema.TeeChart.Styles.LinePoint(this.chart.Chart);
                case ChartType.Pie:
                    return new Steema.TeeChart.Styles.Pie(this.chart.Chart);
                case ChartType.Points:
                    return new Steema.TeeChart.Styles.Points(this.chart.Chart);
                case ChartType.Radar:
                    return new Steema.TeeChart.Styles.Radar(this.chart.Chart);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates the type of chart series.
        /// </summary>
        /// <param name="observer">The observer.</param>
        /// <returns>A series definer.</returns>
        private Steema.TeeChart.Styles.Series CreateTypeOfChartSeries(ISeries observer)
        {
            Steema.TeeChart.Styles.Series series = this.CreateTypeOfChartSeries();
            Steema.TeeChart.Styles.BaseLine baseLine = series as Steema.TeeChart.Styles.BaseLine;
            if (baseLine != null)
            {
                int thickness = Math.Max(1, Math.Min(54, observer.Thickness));
                baseLine.LinePen.Width = thickness;
            }

            series.Color = observer.Color;
            switch (observer.YAxisType)
            {
                case YAxisTypes.Y1:
                    series.VertAxis = Steema.TeeChart.Styles.VerticalAxis.Left;
                    break;
                case YAxisTypes.Y2:
                    series.VertAxis = Steema.TeeChart.Styles.VerticalAxis.Right;
                    break;
            }

            series.Title = observer.DisplayName;
            PopulateTypeOfChartSeriesLabels(observer, series);
            return series;
        }

        /// <summary>
        /// Populates the type of chart series labels.
        /// </summary>
        /// <param name="observer">The observer.</param>
        /// <param name="series">The series.</param>
        private static void PopulateTypeOfChartSeriesLabels(ISeries observer, Steema.TeeChart.Styles.Series series)
        {
            LabelsList labels = observer.Labels;
            if (null == labels || labels.Count <= 0)
            {
                return;
            }

            Steema.TeeChart.Styles.StringList stringList = new Steema.TeeChart.Styles.StringList();
            stringList.AddRange(labels.Take(observer.GetLowestCommonSize()).ToArray());
            series.Labels = stringList;
        }

        /// <summary>
        /// Makes the series fit.
        /// </summary>
        private void MakeSeriesFit()
        {
            if (null == this.chart)
            {
                return;
            }

            if (this.chart.Series == null)
            {
                return;
            }

            if (this.chart.Axes == null || this.chart.Axes.Left == null || this.chart.Axes.Right == null)
            {
                return;
            }

            Steema.TeeChart.Styles.Series series = this.chart.Series.OfType<Steema.TeeChart.Styles.Series>().FirstOrDefault();
            if (null == series)
            {
                return;
            }

            if (series is Steema.TeeChart.Styles.BaseLine)
            {
                this.chart.Axes.Left.MaximumOffset = ChartControlCF.MinimumOffset;
                this.chart.Axes.Left.MinimumOffset = ChartControlCF.MinimumOffset;
                this.chart.Axes.Right.MaximumOffset = ChartControlCF.MinimumOffset;
                this.chart.Axes.Right.MinimumOffset = ChartControlCF.MinimumOffset;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control is active.
        /// </summary>
        bool IChart.IsActive
        {
            get
            {
                return this.IsActive;
            }

            set
            {
                this.IsActive = value;
            }
        }

        /// <summary>
        /// Gets the series in the chart.
        /// </summary>
        ISeriesList IChart.Series
        {
            get
            {
                return this.Series;
            }
        }

        /// <summary>
        /// Gets the series observer at <paramref name="index"/> in the chart.
        /// </summary>
        /// <param name="index">The series index.</param>
        /// <returns>The series observer.</returns>
        ISeries IChart.this[int index]
        {
            get
            {
                return this[index];
            }
        }

        /// <summary>
        /// Gets the series observer with matched <paramref name="name"/> in the chart.
        /// </summary>
        /// <param name="name">The series name.</param>
        /// <returns>The series observer.</returns>
        ISeries IChart.this[string name]
        {
            get
            {
                return this[name];
            }
        }

        /// <summary>
        /// Gets or sets the color used for the control's foreground.
        /// </summary>
        object IChart.Foreground
        {
            get
            {
                return this.Foreground;
            }

            set
            {
                this.Foreground = (System.Drawing.Color)value;
            }
        }

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        string IChart.Header
        {
            get
            {
                return this.Header;
            }

            set
            {
                this.Header = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the chart is 3-D.
        /// </summary>
        bool IChart.IsView3D
        {
            get
            {
                return this.IsView3D;
            }

            set
            {
                this.IsView3D = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the X-axis grid lines are visible.
        /// </summary>
        bool IChart.IsXAxisGridVisible
        {
            get
            {
                return this.IsXAxisGridVisible;
            }

            set
            {
                this.IsXAxisGridVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y1-axis grid lines are visible.
        /// </summary>
        bool IChart.IsY1AxisGridVisible
        {
            get
            {
                return this.IsY1AxisGridVisible;
            }

            set
            {
                this.IsY1AxisGridVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y2-axis grid lines are visible.
        /// </summary>
        bool IChart.IsY2AxisGridVisible
        {
            get
            {
                return this.IsY2AxisGridVisible;
            }

            set
            {
                this.IsY2AxisGridVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scale lines are visible.
        /// </summary>
        bool IChart.IsScaleVisible
        {
            get
            {
                return this.IsScaleVisible;
            }

            set
            {
                this.IsScaleVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the legend is visible.
        /// </summary>
        bool IChart.IsLegendVisible
        {
            get
            {
                return this.IsLegendVisible;
            }

            set
            {
                this.IsLegendVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the header is visible.
        /// </summary>
        bool IChart.IsHeaderVisible
        {
            get
            {
                return this.IsHeaderVisible;
            }

            set
            {
                this.IsHeaderVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is in bold style.
        /// </summary>
        bool IChart.IsBold
        {
            get
            {
                return this.IsBold;
            }

            set
            {
                this.IsBold = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is in italic style.
        /// </summary>
        bool IChart.IsItalic
        {
            get
            {
                return this.IsItalic;
            }

            set
            {
                this.IsItalic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is in underline style.
        /// </summary>
        bool IChart.IsUnderline
        {
            get
            {
                return this.IsUnderline;
            }

            set
            {
                this.IsUnderline = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the size of Font in pixels.
        /// </summary>
        double IChart.FontSizePixels
        {
            get
            {
                return this.FontSize;
            }

            set
            {
                this.FontSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the font name.
        /// </summary>
        string IChart.FontName
        {
            get
            {
                return this.FontName;
            }

            set
            {
                this.FontName = value;
            }
        }

        /// <summary>
        /// Gets or sets the scale color.
        /// </summary>
        object IChart.ScaleColor
        {
            get
            {
                return this.ScaleColor;
            }

            set
            {
                this.ScaleColor = (Color)value;
            }
        }

        /// <summary>
        /// Gets or sets the X-axis grid color.
        /// </summary>
        object IChart.XAxisGridColor
        {
            get
            {
                return this.XAxisGridColor;
            }

            set
            {
                this.XAxisGridColor = (Color)value;
            }
        }

        /// <summary>
        /// Gets or sets the Y1-axis grid color.
        /// </summary>
        object IChart.Y1AxisGridColor
        {
            get
            {
                return this.Y1AxisGridColor;
            }

            set
            {
                this.Y1AxisGridColor = (Color)value;
            }
        }

        /// <summary>
        /// Gets or sets the Y2-axis grid color.
        /// </summary>
        object IChart.Y2AxisGridColor
        {
            get
            {
                return this.Y2AxisGridColor;
            }

            set
            {
                this.Y2AxisGridColor = (Color)value;
            }
        }

        /// <summary>
        /// Gets or sets the chart chartType.
        /// </summary>
        ChartType IChart.ChartType
        {
            get { return this.ChartType; }
            set { this.ChartType = value; }
        }

        /// <summary>
        /// Zooms the chart in.
        /// </summary>
        void IChart.ZoomIn()
        {
            this.ZoomIn();
        }

        /// <summary>
        /// Zooms the chart out.
        /// </summary>
        void IChart.ZoomOut()
        {
            this.ZoomOut();
        }

        /// <summary>
        /// Cancels all zooming and panning.
        /// </summary>
        void IChart.ResetView()
        {
            this.ResetView();
        }

        /// <summary>
        /// Pans the chart left.
        /// </summary>
        void IChart.PanLeft()
        {
            this.PanLeft();
        }

        /// <summary>
        /// Pans the chart right.
        /// </summary>
        void IChart.PanRight()
        {
            this.PanRight();
        }

        /// <summary>
        /// Pans the chart up.
        /// </summary>
        void IChart.PanUp()
        {
            this.PanUp();
        }

        /// <summary>
        /// Pans the chart down.
        /// </summary>
        void IChart.PanDown()
        {
            this.PanDown();
        }

        /// <summary>
        /// Creates the sample data.
        /// </summary>
        void IChart.CreateSampleData()
        {
            this.CreateSampleData();
        }

        /// <summary>
        /// Updates the labels.
        /// </summary>
        /// <param name="series">The series.</param>
        void IChart.UpdateLabels(ISeries series)
        {
            this.UpdateLabels(series);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y1-axis is visible.
        /// </summary>
        bool IChart.IsY1AxisVisible
        {
            get
            {
                return this.IsY1AxisVisible;
            }

            set
            {
                this.IsY1AxisVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y2-axis is visible.
        /// </summary>
        bool IChart.IsY2AxisVisible
        {
            get
            {
                return this.IsY2AxisVisible;
            }

            set
            {
                this.IsY2AxisVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y1-axis is automatically scaled.
        /// </summary>
        bool IChart.IsY1AxisAutomatic
        {
            get
            {
                return this.IsY1AxisAutomatic;
            }

            set
            {
                this.IsY1AxisAutomatic = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Y2-axis is automatically scaled.
        /// </summary>
        bool IChart.IsY2AxisAutomatic
        {
            get
            {
                return this.IsY2AxisAutomatic;
            }

            set
            {
                this.IsY2AxisAutomatic = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum bottom scale value for Y1-axis.
        /// </summary>
        double IChart.Y1AxisMaximum
        {
            get
            {
                return this.Y1AxisMaximum;
            }

            set
            {
                this.Y1AxisMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum bottom scale value for Y1-axis.
        /// </summary>
        double IChart.Y1AxisMinimum
        {
            get
            {
                return this.Y1AxisMinimum;
            }

            set
            {
                this.Y1AxisMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum bottom scale value for Y2-axis.
        /// </summary>
        double IChart.Y2AxisMaximum
        {
            get
            {
                return this.Y2AxisMaximum;
            }

            set
            {
                this.Y2AxisMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum bottom scale value for Y2-axis.
        /// </summary>
        double IChart.Y2AxisMinimum
        {
            get
            {
                return this.Y2AxisMinimum;
            }

            set
            {
                this.Y2AxisMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the X-axis is visible.
        /// </summary>
        bool IChart.IsXAxisVisible
        {
            get
            {
                return this.IsXAxisVisible;
            }

            set
            {
                this.IsXAxisVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the X-axis is automatically scaled.
        /// </summary>
        bool IChart.IsXAxisAutomatic
        {
            get
            {
                return this.IsXAxisAutomatic;
            }

            set
            {
                this.IsXAxisAutomatic = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum bottom scale value for X-axis.
        /// </summary>
        double IChart.XAxisMaximum
        {
            get
            {
                return this.XAxisMaximum;
            }

            set
            {
                this.XAxisMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum bottom scale value for X-axis.
        /// </summary>
        double IChart.XAxisMinimum
        {
            get
            {
                return this.XAxisMinimum;
            }

            set
            {
                this.XAxisMinimum = value;
            }
        }

        /// <summary>
        /// Indicates the beginning of a ChartCF initialization.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            this.BeginInit();
        }

        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            this.EndInit();
        }
    }
}
