/*
 * Wraps a TeeChart Pocket chart in a renderable control. A library chart object holds the axes,
 * fonts and display series, while this control keeps its own series list and copies axis ranges,
 * fonts and visibility settings into the library object. The display series are rebuilt from the
 * control's series list when the chart type changes or EndInit runs, and a separate preview path
 * fills them with generated values instead. Painting renders the library chart into an offscreen
 * bitmap over a fuchsia colour key, then copies it into the control area offset by the indicator
 * margin; the library's invalidation events are routed back to that same area. Font refresh,
 * series rebuild and bounds updates wait until the initialized flag is set, which the constructor
 * and EndInit do, and the explicit interface members forward to the public ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Core.Api.DI;
using Core.Api.ProjectOutput;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Designer;
using Core.Controls.Api.ThemeEngine;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Converters;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using DesignMode = Core.Controls.Api.Designer.DesignMode;
using Pen = System.Drawing.Pen;
using ChartStringList = Steema.TeeChart.Styles.StringList;
using UISeries = Steema.TeeChart.Styles.Series;

namespace Peldevio.ApplicationFramework.Controls.Chart {
    /// <summary>
    /// Each SeriesCF in Series is paired by position with one library series built in
    /// InitializeSeries. UpdateLabels depends on that pairing when it indexes the library series
    /// list with Series.IndexOf.
    /// </summary>
    [CopyToOutput("TeeChart.Pocket.dll", PlatformFactory.CpuArchitecture.Any)]
    [ScriptAdapter(typeof(ChartCFAdapter))]
    public class ChartControlCF : RenderableControlCF, IChart, ISupportInitialize, IFontObject {
        public const string DefaultHeader = "Chart";
        /// <summary>
        /// Step passed to axis Scroll by the pan methods; ExpandLineChartYAxes also uses it as the
        /// minimum and maximum offset of both vertical axes.
        /// </summary>
        private const int PanningStep = 2;
        /// <summary>
        /// Passed to Zoom.ZoomPercent; ZoomIn and ZoomOut differ only in the percentage they pass.
        /// </summary>
        private const int ZoomOutPercent = 90;
        private const int ZoomInPercent = 110;

        /// <summary>
        /// Set to null in Dispose, which is why Header, Draw, UpdateLabels and ExpandLineChartYAxes
        /// check it before use.
        /// </summary>
        private Steema.TeeChart.Pocket.TChart m_Chart;
        /// <summary>
        /// Assigned only after the ChartType assignment in the constructor, so it is still null
        /// while that setter runs; InitializeSeries is harmless at that point only because
        /// m_IsInitialized is still false.
        /// </summary>
        private readonly SeriesList m_Series;
        private ChartType m_ChartType;
        /// <summary>
        /// While false (during construction and between BeginInit and EndInit), RefreshFont,
        /// InitializeSeries and the bounds updates in Left and Top do nothing, so property
        /// assignments made in that window are applied together once the flag is set.
        /// </summary>
        private bool m_IsInitialized;
        private bool m_IsActive;
        /// <summary>
        /// Offscreen render target sized to the chart area. It is created only in EndInit and only
        /// when both dimensions are positive, so DrawIndicator draws nothing before that.
        /// </summary>
        private Bitmap m_ChartBitmap;
        /// <summary>
        /// Screen rectangle that DrawIndicator draws into and OnInvalidating invalidates; an empty
        /// rectangle means it has not been computed yet (see ChartBounds).
        /// </summary>
        private Rectangle m_ChartBounds;
        private double m_FontSize;
        private Color m_Foreground;

        private bool m_IsBold;
        private bool m_IsItalic;
        private bool m_IsUnderline;
        private string m_FontFamily;
        /// <summary>
        /// Manual axis limits are kept in these fields even while the matching axis is automatic,
        /// so that switching automatic off can push them to the library axis. All of them start at
        /// 0.
        /// </summary>
        private double m_Y1AxisMaximum;
        private double m_Y1AxisMinimum;
        private double m_Y2AxisMaximum;
        private double m_Y2AxisMinimum;
        private double m_XAxisMaximum;
        private double m_XAxisMinimum;
        private bool m_IsView3D;

        // ------------------------
        // Constructors

        public ChartControlCF() {
            TChartControl chartControl = new TChartControl();
            // Routes library redraw requests to OnInvalidating, which repaints ChartBounds;
            // Dispose unhooks this handler before disposing the chart.
            chartControl.Invalidating += OnInvalidating;
            m_Chart = chartControl;
            m_Chart.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
            m_Chart.Panel.Bevel.Outer = Steema.TeeChart.Drawing.BevelStyles.None;
            m_Chart.Panel.Bevel.Width = 0;
            m_Chart.Walls.Left.Color = Color.Gray;
            m_Chart.Walls.Bottom.Color = Color.Gray;
            m_Chart.Header.Text = DefaultHeader;
            m_Chart.Panel.Visible = false;
            m_Chart.Walls.Back.Visible = false;

            // Hides the minor grid on every axis of the library chart.
            for (int index = 0; index < m_Chart.Axes.Count; index++) {
                m_Chart.Axes[index].MinorGrid.Visible = false;
            }

            // Goes through the setter so the library's Aspect.View3D is explicitly false from the
            // start.
            IsView3D = false;
            // The setter returns early if m_ChartType already equals Bar; otherwise it calls
            // InitializeSeries, which returns at once because m_IsInitialized is false and
            // m_Series is still unassigned.
            ChartType = ChartType.Bar;
            m_Series = new SeriesList();

            IsY1AxisVisible = true;
            IsY2AxisVisible = false;
            // Set before the font properties so RefreshFont is not gated off. Assigning FontFamily
            // calls RefreshFont, which returns because FontSize is still 0; assigning FontSize
            // then builds and applies a font from the header font's own name and size.
            m_IsInitialized = true;
            FontFamily = m_Chart.Header.Font.Name;
            FontSize = m_Chart.Header.Font.Size;
            m_IsActive = true;
        }

        // ------------------------
        // Public Properties

        public string StyleName { get; set; }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public bool IsActive {
            get {
                return m_IsActive;
            }

            // Pushes the flag to every series currently in the list; assigning the current value
            // does nothing.
            set {
                if (m_IsActive == value) {
                    return;
                }

                m_IsActive = value;

                foreach (var item in  Series) {
                    item.IsActive = m_IsActive;
                }
            }
        }

        [PeldevioLocalizable(true)]
        public string Header {
            get {
                // After Dispose the chart is null, and the getter returns an empty string instead
                // of throwing.
                if (m_Chart == null) {
                    return string.Empty;
                }

                return m_Chart.Header.Text;
            }

            set {
                if (m_Chart == null) {
                    return;
                }

                m_Chart.Header.Text = value;
            }
        }

        [DefaultValue(false)]
        public bool IsView3D {
            get {
                return m_IsView3D;
            }

            set {
                m_IsView3D = value;
                m_Chart.Aspect.View3D = value;

                // Only true applies the fixed camera: perspective 15, elevation 345, rotation 345,
                // orthogonal. Setting false turns View3D off but leaves those aspect values as
                // they were.
                if (m_IsView3D) {
                    m_Chart.Aspect.Perspective = 15;
                    m_Chart.Aspect.Elevation = 345;
                    m_Chart.Aspect.Orthogonal = true;
                    m_Chart.Aspect.Rotation = 345;
                }
            }
        }

        [DefaultValue(true)]
        public bool IsXAxisGridVisible {
            get {
                return m_Chart.Axes.Bottom.Grid.Visible;
            }

            set {
                m_Chart.Axes.Bottom.Grid.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsY1AxisGridVisible {
            get {
                return m_Chart.Axes.Left.Grid.Visible;
            }

            set {
                m_Chart.Axes.Left.Grid.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsY2AxisGridVisible {
            get {
                return m_Chart.Axes.Right.Grid.Visible;
            }

            set {
                m_Chart.Axes.Right.Grid.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsScaleVisible {
            // The getter reports only the left axis pen, while the setter changes ticks, minor
            // ticks, pen and labels on every axis; the two can disagree if individual axes are
            // changed directly on the library chart.
            get {
                return m_Chart.Axes.Left.AxisPen.Visible;
            }

            set {
                for (int index = 0; index < m_Chart.Axes.Count; index++) {
                    m_Chart.Axes[index].Ticks.Visible = value;
                    m_Chart.Axes[index].MinorTicks.Visible = value;
                    m_Chart.Axes[index].AxisPen.Visible = value;
                    m_Chart.Axes[index].Labels.Visible = value;
                }
            }
        }

        [DefaultValue(true)]
        public bool IsLegendVisible {
            get {
                return m_Chart.Legend.Visible;
            }

            set {
                m_Chart.Legend.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsHeaderVisible {
            get {
                return m_Chart.Header.Visible;
            }

            set {
                m_Chart.Header.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsY1AxisVisible {
            get {
                return m_Chart.Axes.Left.Visible;
            }

            set {
                m_Chart.Axes.Left.Visible = value;
            }
        }

        [DefaultValue(false)]
        public bool IsY2AxisVisible {
            get {
                return m_Chart.Axes.Right.Visible;
            }

            set {
                m_Chart.Axes.Right.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsY1AxisAutomatic {
            get {
                return m_Chart.Axes.Left.Automatic;
            }

            // Switching automatic off reapplies the stored Y1AxisMaximum and Y1AxisMinimum through
            // CoerceMinimumMaximumValue. The maximum goes first, with a lambda that flags a value
            // below the current minimum; the minimum follows, flagged when above the maximum.
            // Invalidate runs in both directions so the chart repaints.
            set {
                m_Chart.Axes.Left.Automatic = value;

                if (!value) {
                    m_Chart.Axes.Left.Maximum =
                        ChartTools.CoerceMinimumMaximumValue(this, Y1AxisMaximum,
                            chart => chart.Y1AxisMaximum,
                            (chart, newValue) => newValue < chart.Y1AxisMinimum);

                    m_Chart.Axes.Left.Minimum =
                        ChartTools.CoerceMinimumMaximumValue(this, Y1AxisMinimum,
                            chart => chart.Y1AxisMinimum,
                            (chart, newValue) => newValue > chart.Y1AxisMaximum);
                }
                Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool IsY2AxisAutomatic {
            get {
                return m_Chart.Axes.Right.Automatic;
            }

            set {
                // Same sequence as IsY1AxisAutomatic, applied to the right axis with the stored Y2
                // limits.
                m_Chart.Axes.Right.Automatic = value;

                if (!value) {
                    m_Chart.Axes.Right.Maximum =
                        ChartTools.CoerceMinimumMaximumValue(this, Y2AxisMaximum,
                            chart => chart.Y2AxisMaximum,
                            (chart, newValue) => newValue < chart.Y2AxisMinimum);

                    m_Chart.Axes.Right.Minimum =
                        ChartTools.CoerceMinimumMaximumValue(this, Y2AxisMinimum,
                            chart => chart.Y2AxisMinimum,
                            (chart, newValue) => newValue > chart.Y2AxisMaximum);
                }
                Invalidate();
            }
        }

        [DefaultValue(0d)]
        public double Y1AxisMaximum {
            get {
                return m_Y1AxisMaximum;
            }

            set {
                // Stores and pushes the value even while the axis is automatic; an unchanged value
                // is skipped. Example: setting 50 while Y1AxisMinimum is 80 makes the lambda
                // return true (50 < 80), and the coerce helper decides what reaches the axis.
                if (m_Y1AxisMaximum == value) {
                    return;
                }

                m_Y1AxisMaximum = value;
                m_Chart.Axes.Left.Maximum =
                    ChartTools.CoerceMinimumMaximumValue(this, value,
                        chart => chart.Y1AxisMaximum,
                        (chart, newValue) => newValue < chart.Y1AxisMinimum);
            }
        }

        [DefaultValue(0d)]
        public double Y1AxisMinimum {
            get {
                return m_Y1AxisMinimum;
            }

            set {
                // Counterpart of the maximum setter. Here the lambda flags a new minimum above the
                // current maximum, for example 120 against a maximum of 100.
                if (m_Y1AxisMinimum == value) {
                    return;
                }

                m_Y1AxisMinimum = value;
                m_Chart.Axes.Left.Minimum =
                    ChartTools.CoerceMinimumMaximumValue(this, value,
                        chart => chart.Y1AxisMinimum,
                        (chart, newValue) => newValue > chart.Y1AxisMaximum);
            }
        }

        [DefaultValue(0d)]
        public double Y2AxisMaximum {
            get {
                return m_Y2AxisMaximum;
            }

            set {
                // Right-axis version of the Y1 maximum setter, checked against Y2AxisMinimum.
                if (m_Y2AxisMaximum == value) {
                    return;
                }

                m_Y2AxisMaximum = value;
                m_Chart.Axes.Right.Maximum =
                    ChartTools.CoerceMinimumMaximumValue(this, value,
                        chart => chart.Y2AxisMaximum,
                        (chart, newValue) => newValue < chart.Y2AxisMinimum);
            }
        }

        [DefaultValue(0d)]
        public double Y2AxisMinimum {
            get {
                return m_Y2AxisMinimum;
            }

            set {
                // Right-axis version of the Y1 minimum setter, checked against Y2AxisMaximum.
                if (m_Y2AxisMinimum == value) {
                    return;
                }

                m_Y2AxisMinimum = value;
                m_Chart.Axes.Right.Minimum =
                    ChartTools.CoerceMinimumMaximumValue(this, value,
                        chart => chart.Y2AxisMinimum,
                        (chart, newValue) => newValue > chart.Y2AxisMaximum);
            }
        }

        [DefaultValue(true)]
        public bool IsXAxisVisible {
            get {
                return m_Chart.Axes.Bottom.Visible;
            }

            set {
                m_Chart.Axes.Bottom.Visible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsXAxisAutomatic {
            get {
                return m_Chart.Axes.Bottom.Automatic;
            }

            set {
                // Same sequence as IsY1AxisAutomatic, applied to the bottom axis with the stored X
                // limits.
                m_Chart.Axes.Bottom.Automatic = value;

                if (!value) {
                    m_Chart.Axes.Bottom.Maximum =
                        ChartTools.CoerceMinimumMaximumValue(this, XAxisMaximum,
                            chart => chart.XAxisMaximum,
                            (chart, newValue) => newValue < chart.XAxisMinimum);

                    m_Chart.Axes.Bottom.Minimum =
                        ChartTools.CoerceMinimumMaximumValue(this, XAxisMinimum,
                            chart => chart.XAxisMinimum,
                            (chart, newValue) => newValue > chart.XAxisMaximum);
                }
                Invalidate();
            }
        }

        [DefaultValue(0d)]
        public double XAxisMaximum {
            get {
                return m_XAxisMaximum;
            }

            set {
                // Bottom-axis maximum; an inverted range is flagged when the value is below
                // XAxisMinimum.
                if (m_XAxisMaximum == value) {
                    return;
                }

                m_XAxisMaximum = value;
                m_Chart.Axes.Bottom.Maximum =
                    ChartTools.CoerceMinimumMaximumValue(this, value,
                        chart => chart.XAxisMaximum,
                        (chart, newValue) => newValue < chart.XAxisMinimum);
            }
        }

        [DefaultValue(0d)]
        public double XAxisMinimum {
            get {
                return m_XAxisMinimum;
            }

            set {
                // Bottom-axis minimum; an inverted range is flagged when the value is above
                // XAxisMaximum.
                if (m_XAxisMinimum == value) {
                    return;
                }

                m_XAxisMinimum = value;
                m_Chart.Axes.Bottom.Minimum =
                    ChartTools.CoerceMinimumMaximumValue(this, value,
                        chart => chart.XAxisMinimum,
                        (chart, newValue) => newValue > chart.XAxisMaximum);
            }
        }

        [DefaultValue(ChartType.Bar)]
        public ChartType ChartType {
            get {
                return m_ChartType;
            }

            set {
                if (m_ChartType == value) {
                    return;
                }

                // Each library series is an instance of a style class that depends on the chart
                // type, so a type change rebuilds all of them through InitializeSeries.
                m_ChartType = value;
                InitializeSeries();
            }
        }

        public override int Left {
            get {
                return base.Left;
            }

            set {
                // Moving the control moves ChartBounds with it. The update is skipped while
                // m_IsInitialized is false, and EndInit recomputes the bounds anyway.
                if (base.Left == value) {
                    return;
                }

                base.Left = value;

                if (m_IsInitialized) {
                    UpdateChartBounds();
                }
            }
        }

        public override int Top {
            get {
                return base.Top;
            }

            set {
                if (base.Top == value) {
                    return;
                }

                base.Top = value;

                if (m_IsInitialized) {
                    UpdateChartBounds();
                }
            }
        }

        [PeldevioDefaultValue(false)]
        public bool Transparent { get; set; }

        public override ThicknessCF IndicatorMargin {
            get {
                // A null margin becomes ThicknessCF.Empty, so EndInit and UpdateChartBounds can
                // read its sides without null checks.
                if (base.IndicatorMargin == null) {
                    return ThicknessCF.Empty;
                }

                return base.IndicatorMargin;
            }
            set {
                base.IndicatorMargin = value;
            }
        }

        [DefaultValue(false)]
        public bool IsBold {
            get {
                return m_IsBold;
            }

            set {
                if (m_IsBold == value) {
                    return;
                }

                // Each font-style setter stores only real changes and then rebuilds every chart
                // font through RefreshFont.
                m_IsBold = value;
                RefreshFont();
            }
        }

        [DefaultValue(false)]
        public bool IsItalic {
            get {
                return m_IsItalic;
            }

            set {
                if (m_IsItalic == value) {
                    return;
                }

                m_IsItalic = value;
                RefreshFont();
            }
        }

        [DefaultValue(false)]
        public bool IsUnderline {
            get {
                return m_IsUnderline;
            }

            set {
                if (m_IsUnderline == value) {
                    return;
                }

                m_IsUnderline = value;
                RefreshFont();
            }
        }

        /// <summary>
        /// The attribute names Tahoma as the default, but the constructor overwrites the family
        /// with the library header font's name.
        /// </summary>
        [PeldevioDefaultValue("Tahoma")]
        public string FontFamily {
            get {
                return m_FontFamily; 

            }

            set {
                if (m_FontFamily == value) {
                    return;
                }

                m_FontFamily = value;
                RefreshFont();
            }
        }

        public Color ScaleColor {
            get {
                return m_Chart.Axes.Left.AxisPen.Color;
            }

            set {
                // Sets pen, ticks and minor ticks on every axis, while the getter reads only the
                // left axis pen colour.
                for (int index = 0; index < m_Chart.Axes.Count; index++) {
                    m_Chart.Axes[index].AxisPen.Color = value;
                    m_Chart.Axes[index].Ticks.Color = value;
                    m_Chart.Axes[index].MinorTicks.Color = value;
                }
            }
        }

        public Color XAxisGridColor {
            get {
                return m_Chart.Axes.Bottom.Grid.Color;
            }

            set {
                m_Chart.Axes.Bottom.Grid.Color = value;
            }
        }

        public Color Y1AxisGridColor {
            get {
                return m_Chart.Axes.Left.Grid.Color;
            }

            set {
                m_Chart.Axes.Left.Grid.Color = value;
            }
        }

        public Color Y2AxisGridColor {
            get {
                return m_Chart.Axes.Right.Grid.Color;
            }

            set {
                m_Chart.Axes.Right.Grid.Color = value;
            }
        }

        /// <summary>
        /// Content serialization makes the designer write out the series items; the list instance
        /// itself is fixed for the life of the control.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public SeriesList Series {
            get {
                return m_Series;
            }
        }

        public ISeries this[int index] {
            get {
                // Both indexers delegate to SeriesList, so behaviour for a missing index or name
                // is whatever SeriesList does.
                return Series[index];
            }
        }

        public ISeries this[string name] {
            get {
                return Series[name];
            }
        }

        // ------------------------
        // Public methods

        public void ZoomIn() {
            m_Chart.Zoom.ZoomPercent(ZoomInPercent);
        }

        public void ZoomOut() {
            m_Chart.Zoom.ZoomPercent(ZoomOutPercent);
        }

        public void ResetView() {
            m_Chart.Zoom.Undo();
        }

        public void PanLeft() {
            // Panning works only while the chart is zoomed; at full view these calls do nothing.
            // Left scrolls the bottom axis by -PanningStep and right by +PanningStep.
            if (!m_Chart.Zoom.Zoomed) {
                return;
            }

            m_Chart.Axes.Bottom.Scroll(-PanningStep, false);
        }

        public void PanRight() {
            if (!m_Chart.Zoom.Zoomed) {
                return;
            }

            m_Chart.Axes.Bottom.Scroll(PanningStep, false);
        }

        public void PanUp() {
            if (!m_Chart.Zoom.Zoomed) {
                return;
            }

            // Vertical panning scrolls the left and right axes by the same step, so Y1 and Y2
            // series move together.
            m_Chart.Axes.Left.Scroll(PanningStep, false);
            m_Chart.Axes.Right.Scroll(PanningStep, false);
        }

        public void PanDown() {
            if (!m_Chart.Zoom.Zoomed) {
                return;
            }

            m_Chart.Axes.Left.Scroll(-PanningStep, false);
            m_Chart.Axes.Right.Scroll(-PanningStep, false);
        }

        protected virtual void BeginInit() {
            // Clears the gate so the deferrable work (fonts, series rebuild, bounds) waits for
            // EndInit instead of running once per assigned property.
            m_IsInitialized = false;
        }

        protected virtual void EndInit() {
            m_IsInitialized = true;
            RefreshFont();
            // The chart area is the control size minus the indicator margins, truncated to int.
            // Example: Width 200 with margins Left 10 and Right 6 gives a chart width of 184.
            m_Chart.Width = (int)(Width - IndicatorMargin.Left - IndicatorMargin.Right);
            m_Chart.Height = (int)(Height - IndicatorMargin.Top - IndicatorMargin.Bottom);
            UpdateChartBounds();

            // A control no larger than its margins gets no bitmap, and DrawIndicator then skips
            // drawing.
            if (m_Chart.Width > 0 && m_Chart.Height > 0) {
                m_ChartBitmap = new Bitmap(m_Chart.Width, m_Chart.Height);
            }

            // Series are rebuilt last, after the gate is open and sizes and fonts are set.
            InitializeSeries();
        }
        private Rectangle ChartBounds {
            get {
                // Computed on first read if still empty, for example when it is read before
                // EndInit. Rectangle.IsEmpty is true only when position and size are all zero.
                if (m_ChartBounds.IsEmpty) {
                    UpdateChartBounds();
                }
                return m_ChartBounds;
            }
        }

        private void UpdateChartBounds() {
            // Example: Left 40, Top 30 and margins Left 10, Top 5 put the chart origin at (50,
            // 35), using the library chart's current width and height.
            m_ChartBounds = new Rectangle(Left + (int)IndicatorMargin.Left, Top + (int)IndicatorMargin.Top, m_Chart.Width, m_Chart.Height);
        }

        private void InitializeSeries() {
            // Skipped in design mode and before initialization.
            if (PeldevioDesignerProperties.IsInDesignMode || !m_IsInitialized) {
                return;
            }

            // Clearing first rebuilds the library series in the same order as Series, which
            // UpdateLabels relies on.
            m_Chart.Series.Clear();

            // The explicitly typed foreach casts each item, so an entry that is not a SeriesCF
            // throws InvalidCastException.
            foreach (SeriesCF series in Series) {
                var uiSeries = CreateUISeries(series);
                m_Chart.Series.Add(uiSeries);
                // Assigned before UpdateValues, so the series holds the newly created library
                // series, not one removed by Clear, when it updates.
                series.UISeries = uiSeries;
                series.UpdateValues();
            }

            // Runs after the rebuild because the first new series decides the axis padding.
            ExpandLineChartYAxes();
        }

        protected override void DrawIndicator(OffscreenGraphics g) {
            if (m_ChartBitmap == null) {
                return;
            }
            using (Graphics graphics = Graphics.FromImage(m_ChartBitmap)) {
                OffscreenGraphics.ConfigureGraphics(graphics);
                // Fuchsia is the colour key. The chart is drawn over a fuchsia fill, and
                // DrawImageTransparent treats fuchsia pixels as see-through, so whatever is
                // already on the target shows where the chart leaves the fill. A chart element
                // that is itself fuchsia would also disappear.
                graphics.Clear(Color.Fuchsia);
                m_Chart.Draw(graphics);
            }

            g.DrawImageTransparent(m_ChartBitmap, ChartBounds, Color.Fuchsia);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // The handler is unhooked before the chart is disposed. Setting the field to null
                // turns the null-checking members (Header, Draw, UpdateLabels) into no-ops
                // afterwards.
                if (m_Chart != null) {
                    if (m_Chart is TChartControl) {
                        ((TChartControl) m_Chart).Invalidating -= OnInvalidating;
                    }

                    m_Chart.Dispose();
                    m_Chart = null;
                }

                if (m_ChartBitmap != null) {
                    m_ChartBitmap.Dispose();
                    m_ChartBitmap = null;
                }
           
                // Also disposes the disposable items held in Series.
                Series.DisposeDisposable();
            }

            base.Dispose(disposing);
        }

        public override void DrawBackground(OffscreenGraphics g) {
            // A transparent control paints no background at all.
            if (Transparent) {
                return;
            }

            // The clip bounds are truncated to integers, and painting happens only where the
            // control rectangle intersects them.
            var clipBounds = new Rectangle((int)g.CurrentGraphics.ClipBounds.X, (int)g.CurrentGraphics.ClipBounds.Y, (int)g.CurrentGraphics.ClipBounds.Width, (int)g.CurrentGraphics.ClipBounds.Height);
            var rect = new Rectangle(Left, Top, Width, Height);

            const int cornerRadius = 24;

            if (rect.IntersectsWith(clipBounds)) {
                DrawTransparentCorners(g, cornerRadius, clipBounds);

                // Paints three horizontal bands, with the corners handled by
                // DrawTransparentCorners. Example with Width 300, Height 200 and radius 24
                // (cornerRadius << 1 is 48): the top band starts at Left+24, is 252 wide and 24
                // high; the middle band is the full 300 wide from Top+24 and 152 high; the bottom
                // band starts at Left+24 and Bottom-24, 252 wide and 24 high.
                int top = 0;
                int topHeight = cornerRadius;

                DrawBackgroundInRenderableControl(g, clipBounds, false, cornerRadius, top, rect.Left + cornerRadius, top + rect.Top, rect.Width - (cornerRadius << 1), topHeight);

                top += topHeight;
                topHeight = Height - cornerRadius * 2;

                DrawBackgroundInRenderableControl(g, clipBounds, false, 0, top, Left, top + rect.Top, rect.Width, topHeight);
                DrawBackgroundInRenderableControl(g, clipBounds, false, cornerRadius, Rectangle.Height - cornerRadius, rect.Left + cornerRadius, rect.Bottom - cornerRadius, rect.Width - (cornerRadius << 1), cornerRadius);
            }
        }

        private void OnInvalidating(object sender, EventArgs args) {
            // Any invalidation raised by the library repaints the whole chart rectangle.
            InvalidateRect(ChartBounds);
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override double Value {
            get {
                return base.Value;
            }
            set {
                base.Value = value;
            }
        }

        public void Draw(Graphics graphics) {
            if (m_Chart == null) {
                return;
            }

            // Sizes the library chart to the full control without the indicator margins that
            // EndInit subtracts, and that size stays in effect for later DrawIndicator calls.
            m_Chart.Width = Width;
            m_Chart.Height = Height;
            m_Chart.Draw(graphics);
        }

        public double FontSize {
            get {
                return m_FontSize;
            }

            set {
                // Size is a double here; RefreshFont rounds it when it builds the font.
                if (m_FontSize == value) {
                    return;
                }

                m_FontSize = value;
                RefreshFont();
            }
        }

        public Color Foreground {
            get {
                return m_Foreground;
            }

            set {
                if (m_Foreground == value) {
                    return;
                }

                m_Foreground = value;
                RefreshFont();
            }
        }

        private void RefreshFont() {
            // Nothing is applied before initialization, with an empty family, or with a
            // non-positive size, so the current fonts stay in place.
            if (!m_IsInitialized) {
                return;
            }

            if (string.IsNullOrEmpty(FontFamily) || FontSize <= 0) {
                return;
            }

            Font font;
            try {
                // Convert.ToInt32 rounds halves to even, so 10.5 gives 10, 11.5 gives 12 and 10.6
                // gives 11. If the font cannot be created (ArgumentException), the existing fonts
                // are kept.
                font = TextMeasurementHelper.GetFont(FontFamily, Convert.ToInt32(FontSize), IsBold, IsItalic, IsUnderline);
            } catch (ArgumentException) {
                return;
            }

            // The header and every axis title and label set get one ChartFont coloured with
            // Foreground.
            Steema.TeeChart.Drawing.ChartFont chartFont = new Steema.TeeChart.Drawing.ChartFont(m_Chart.Chart, font);

            chartFont.Color = Foreground;
            m_Chart.Header.Font = chartFont;

            for (int index = 0; index < m_Chart.Axes.Count; index++) {
                m_Chart.Axes[index].Title.Font = chartFont;
                m_Chart.Axes[index].Labels.Font = chartFont;
            }

            // The legend gets its own ChartFont built from the same Font but keeps the legend's
            // previous colour, so Foreground does not recolour legend text.
            var legendFont = m_Chart.Legend.Font;
            var newChartFont = new Steema.TeeChart.Drawing.ChartFont(m_Chart.Chart, font);

            newChartFont.Color = legendFont.Color;
            m_Chart.Legend.Font = newChartFont;
        }

        private void AddSampleDataToSteemaSeries(YAxisTypes yAxisType, int noOfSamples, SampleDataGenerator sampleDataGenerator, UISeries uiSeries, ISeries series) {
            // The sample range defaults to 0..100 and is replaced by the manual limits of the
            // series' own axis when that axis is not automatic. Example: a Y2 series with manual
            // limits -10..10 gets samples generated between -10 and 10; any other axis type keeps
            // 0..100.
            sampleDataGenerator.NumberOfSamples = noOfSamples;
            sampleDataGenerator.Minimum = 0;
            sampleDataGenerator.Maximum = 100;

            if (yAxisType == YAxisTypes.Y1 && !IsY1AxisAutomatic) {
                sampleDataGenerator.Minimum = Y1AxisMinimum;
                sampleDataGenerator.Maximum = Y1AxisMaximum;
            } else if (yAxisType == YAxisTypes.Y2 && !IsY2AxisAutomatic) {
                sampleDataGenerator.Minimum = Y2AxisMinimum;
                sampleDataGenerator.Maximum = Y2AxisMaximum;
            }

            var valueArray = sampleDataGenerator.GenerateSample();

            // A pie with a colour set adds one point per value with the matching colour, and red
            // once the set runs out. Example: 5 values and 3 colours make points 4 and 5 red.
            // Other styles, or a null ColorSet, add the whole array at once.
            if (uiSeries is Steema.TeeChart.Styles.Pie && series.ColorSet != null) {
                for (int index = 0; index < valueArray.Length; index++) {
                    uiSeries.Add(valueArray[index], index < series.ColorSet.Length ? series.ColorSet[index] : Color.Red);
                }
            } else {
                uiSeries.Add(valueArray);
            }
        }

        protected virtual void CreateSampleData() {
            // Builds preview series with generated values from scratch. Unlike InitializeSeries,
            // it does not set SeriesCF.UISeries.
            var sampleData = new SampleDataGenerator();
            m_Chart.Series.Clear();
            // Captured so it can be reassigned at the end; reassigning re-runs the setter, which
            // reapplies the fixed 3D camera values when 3D is on.
            bool oldView3DValue = IsView3D;

            if (Series.Count > 0) {
                foreach (var series in Series) {
                    var uiSeries = CreateUISeries(series);
                    // Labels set by ApplyLabels are saved before the sample values are added, then
                    // the label list is cleared and refilled from that copy, so the series ends
                    // with exactly those labels, or none when the copy is empty.
                    object[] oldLabels = uiSeries.Labels.ToArray();

                    // Each preview series gets as many samples as its GetLowestCommonSize.
                    AddSampleDataToSteemaSeries(series.YAxisType, series.GetLowestCommonSize(), sampleData, uiSeries, series);

                    uiSeries.Labels.Clear();
                    
                    if (oldLabels != null && oldLabels.Length > 0) {
                        uiSeries.Labels.AddRange(oldLabels);
                    }

                    // Point marks follow the series' ShowLabels setting.
                    uiSeries.Marks.Visible = series.ShowLabels;
                    m_Chart.Series.Add(uiSeries);
                }
            } else {
                // With no series, each visible Y axis gets one placeholder series of 10 samples,
                // coloured per point. The Y1 placeholder keeps the library's default vertical
                // axis, and the Y2 one is bound to the right axis explicitly.
                if (IsY1AxisVisible) {
                    var uiSeries = CreateUISeries();
                    AddSampleDataToSteemaSeries(YAxisTypes.Y1, 10, sampleData, uiSeries, new SeriesCF());
                    uiSeries.Labels.Clear();
                    uiSeries.ColorEach = true;
                    m_Chart.Series.Add(uiSeries);
                }

                if (IsY2AxisVisible) {
                    var uiSeries = CreateUISeries();
                    AddSampleDataToSteemaSeries(YAxisTypes.Y2, 10, sampleData, uiSeries, new SeriesCF());
                    uiSeries.Labels.Clear();
                    uiSeries.ColorEach = true;
                    uiSeries.VertAxis = Steema.TeeChart.Styles.VerticalAxis.Right;
                    m_Chart.Series.Add(uiSeries);
                }
            }

            IsView3D = oldView3DValue;
        }

        protected virtual void UpdateLabels(ISeries series) {
            // Position-based lookup; a series not in the list is ignored.
            int index = Series.IndexOf(series);

            if (index < 0) {
                return;
            }
            
            if (m_Chart == null) {
                return;
            }

            // Uses the same index in the library list, which matches only while the library series
            // were built in Series order. Labels are replaced wholesale here, not truncated as in
            // ApplyLabels.
            var uiSeries = m_Chart.Series[index];
            uiSeries.Labels.Clear();
            uiSeries.Labels.AddRange(series.Labels);
            uiSeries.Invalidate();
        }

        private UISeries CreateUISeries() {
            // Maps each ChartType to its library style class; any other value returns null.
            switch (ChartType) {
                case ChartType.Area:
                    return new Steema.TeeChart.Styles.Area(m_Chart.Chart);
                case ChartType.Bar:
                    return new Steema.TeeChart.Styles.Bar(m_Chart.Chart);
                case ChartType.BarJoin:
                    return new Steema.TeeChart.Styles.BarJoin(m_Chart.Chart);
                case ChartType.Donut:
                    return new Steema.TeeChart.Styles.Donut(m_Chart.Chart);
                case ChartType.FastLine:
                    return new Steema.TeeChart.Styles.FastLine(m_Chart.Chart);
                case ChartType.Histogram:
                    return new Steema.TeeChart.Styles.Histogram(m_Chart.Chart);
                case ChartType.HorizontalArea:
                    return new Steema.TeeChart.Styles.HorizArea(m_Chart.Chart);
                case ChartType.HorizontalLine:
                    return new Steema.TeeChart.Styles.HorizLine(m_Chart.Chart);
                case ChartType.Kagi:
                    return new Steema.TeeChart.Styles.Kagi(m_Chart.Chart);
                case ChartType.Line:
                    return new Steema.TeeChart.Styles.Line(m_Chart.Chart);
                case ChartType.LinePoint:
                    return new Steema.TeeChart.Styles.LinePoint(m_Chart.Chart);
                case ChartType.Pie:
                    return new Steema.TeeChart.Styles.Pie(m_Chart.Chart);
                case ChartType.Points:
                    return new Steema.TeeChart.Styles.Points(m_Chart.Chart);
                case ChartType.Radar:
                    return new Steema.TeeChart.Styles.Radar(m_Chart.Chart);
            }

            return null;
        }

        private UISeries CreateUISeries(ISeries series) {
            var uiSeries = CreateUISeries();

            if (uiSeries is Steema.TeeChart.Styles.BaseLine) {
                Steema.TeeChart.Styles.BaseLine baseLine = (Steema.TeeChart.Styles.BaseLine) uiSeries;

                // Line-derived styles take the series thickness clamped to 1..100, so 0 becomes 1
                // and 250 becomes 100; other styles ignore Thickness.
                int thichness = Math.Max(1, Math.Min(series.Thickness, 100));
                baseLine.LinePen.Width = thichness;
            }

            uiSeries.Color = series.Color;

            // An axis type other than Y1 or Y2 leaves the library's default vertical axis.
            switch (series.YAxisType) {
                case YAxisTypes.Y1:
                    uiSeries.VertAxis = Steema.TeeChart.Styles.VerticalAxis.Left;
                    break;
                case YAxisTypes.Y2:
                    uiSeries.VertAxis = Steema.TeeChart.Styles.VerticalAxis.Right;
                    break;
            }

            uiSeries.Title = series.DisplayName;
           
            ApplyLabels(series, uiSeries);

            return uiSeries;
        }

        private static void ApplyLabels(ISeries series, UISeries uiSeries) {
            LabelsList seriesLabels = series.Labels;

            // Null or empty labels leave the new series' labels as the library created them.
            if (seriesLabels != null && seriesLabels.Count > 0) {
                var chartStringList = new ChartStringList();
                // Labels are cut to GetLowestCommonSize. Example: 12 labels with a common size of
                // 8 keep the first 8; with fewer labels than the size, all of them are kept.
                chartStringList.AddRange(seriesLabels.Take(series.GetLowestCommonSize()).ToArray());
                uiSeries.Labels = chartStringList;
            }
        }

        private void ExpandLineChartYAxes() {
            if (m_Chart == null || m_Chart.Series == null) {
                return;
            }

            if (m_Chart.Axes == null || m_Chart.Axes.Left == null || m_Chart.Axes.Right == null) {
                return;
            }

            // OfType skips entries that are not library series, and only the first remaining
            // series is checked, so in a mixed list it decides the outcome.
            var firstLineSeries = m_Chart.Series.OfType<UISeries>().FirstOrDefault();

            if (firstLineSeries == null) {
                return;
            }

            // A line-derived first series gets padding of PanningStep (2) at both ends of both
            // vertical axes; other types leave the offsets unchanged.
            if (firstLineSeries is Steema.TeeChart.Styles.BaseLine) {
                m_Chart.Axes.Left.MaximumOffset = PanningStep;
                m_Chart.Axes.Left.MinimumOffset = PanningStep;
                m_Chart.Axes.Right.MaximumOffset = PanningStep;
                m_Chart.Axes.Right.MinimumOffset = PanningStep;
            }
        }

        // ----------------------------------
        // Explicit interface implementations

        bool IChart.IsActive {
            get {
                return IsActive;
            }

            set {
                IsActive = value;
            }
        }

        ISeriesList IChart.Series {
            get {
                return Series;
            }
        }

        ISeries IChart.this[int index] {
            get {
                return this[index];
            }
        }

        ISeries IChart.this[string name] {
            get {
                return this[name];
            }
        }

        object IChart.Foreground {
            get {
                return Foreground;
            }

            set {
                // This is an unboxing cast, so a value that is not a Color throws
                // InvalidCastException, and null throws NullReferenceException. The same holds for
                // the other colour members below.
                Foreground = ((Color)value);
            }
        }

        string IChart.Header {
            get {
                return Header;
            }

            set {
                Header = value;
            }
        }

        bool IChart.IsXAxisGridVisible {
            get {
                return IsXAxisGridVisible;
            }

            set {
                IsXAxisGridVisible = value;
            }
        }

        bool IChart.IsY1AxisGridVisible {
            get {
                return IsY1AxisGridVisible;
            }

            set {
                IsY1AxisGridVisible = value;
            }
        }

        bool IChart.IsY2AxisGridVisible {
            get {
                return IsY2AxisGridVisible;
            }

            set {
                IsY2AxisGridVisible = value;
            }
        }

        bool IChart.IsScaleVisible {
            get {
                return IsScaleVisible;
            }

            set {
                IsScaleVisible = value;
            }
        }

        bool IChart.IsLegendVisible {
            get {
                return IsLegendVisible;
            }

            set {
                IsLegendVisible = value;
            }
        }

        bool IChart.IsHeaderVisible {
            get {
                return IsHeaderVisible;
            }

            set {
                IsHeaderVisible = value;
            }
        }

        bool IChart.IsBold {
            get {
                return IsBold;
            }

            set {
                IsBold = value;
            }
        }

        bool IChart.IsUnderline {
            get {
                return IsUnderline;
            }

            set {
                IsUnderline = value;
            }
        }

        /// <summary>
        /// Maps directly onto FontSize with no unit conversion.
        /// </summary>
        double IChart.FontSizePixels {
            get {
                return FontSize;
            }

            set {
                FontSize = value;
            }
        }

        string IChart.FontName {
            get {
                return FontFamily;
            }

            set {
                FontFamily = value;
            }
        }

        object IChart.ScaleColor {
            get {
                return ScaleColor;
            }

            set {
                ScaleColor = ((Color)value);
            }
        }

        object IChart.XAxisGridColor {
            get {
                return XAxisGridColor;
            }

            set {
                XAxisGridColor = ((Color)value);
            }
        }

        object IChart.Y1AxisGridColor {
            get {
                return Y1AxisGridColor;
            }

            set {
                Y1AxisGridColor = ((Color) value);
            }
        }

        object IChart.Y2AxisGridColor {
            get {
                return Y2AxisGridColor;
            }

            set {
                Y2AxisGridColor = ((Color) value);
            }
        }

        ChartType IChart.ChartType {
            get {
                return ChartType;
            }

            set {
                ChartType = value;
            }
        }

        void IChart.ZoomIn() {
            ZoomIn();
        }

        void IChart.ZoomOut() {
            ZoomOut();
        }

        void IChart.ResetView() {
            ResetView();
        }

        void IChart.PanLeft() {
            PanLeft();
        }

        void IChart.PanRight() {
            PanRight();
        }

        void IChart.PanUp() {
            PanUp();
        }

        void IChart.PanDown() {
            PanDown();
        }

        void IChart.CreateSampleData() {
            CreateSampleData();
        }

        void IChart.UpdateLabels(ISeries series) {
            UpdateLabels(series);
        }

        bool IChart.IsY1AxisVisible {
            get {
                return IsY1AxisVisible;
            }

            set {
                IsY1AxisVisible = value;
            }
        }

        bool IChart.IsY2AxisVisible {
            get {
                return IsY2AxisVisible;
            }

            set {
                IsY2AxisVisible = value;
            }
        }

        bool IChart.IsY1AxisAutomatic {
            get {
                return IsY1AxisAutomatic;
            }

            set {
                IsY1AxisAutomatic = value;
            }
        }

        bool IChart.IsY2AxisAutomatic {
            get {
                return IsY2AxisAutomatic;
            }

            set {
                IsY2AxisAutomatic = value;
            }
        }

        double IChart.Y1AxisMaximum {
            get {
                return Y1AxisMaximum;
            }

            set {
                Y1AxisMaximum = value;
            }
        }

        double IChart.Y1AxisMinimum {
            get {
                return Y1AxisMinimum;
            }

            set {
                Y1AxisMinimum = value;
            }
        }

        double IChart.Y2AxisMaximum {
            get {
                return Y2AxisMaximum;
            }

            set {
                Y2AxisMaximum = value;
            }
        }

        double IChart.Y2AxisMinimum {
            get {
                return Y2AxisMinimum;
            }

            set {
                Y2AxisMinimum = value;
            }
        }

        bool IChart.IsXAxisVisible {
            get {
                return IsXAxisVisible;
            }

            set {
                IsXAxisVisible = value;
            }
        }

        bool IChart.IsXAxisAutomatic {
            get {
                return IsXAxisAutomatic;
            }

            set {
                IsXAxisAutomatic = value;
            }
        }

        double IChart.XAxisMaximum {
            get {
                return XAxisMaximum;
            }

            set {
                XAxisMaximum = value;
            }
        }

        double IChart.XAxisMinimum {
            get {
                return XAxisMinimum;
            }

            set {
                XAxisMinimum = value;
            }
        }

        /// <summary>
        /// Routes to the protected virtual BeginInit and EndInit so subclasses can extend the
        /// initialization sequence.
        /// </summary>
        void ISupportInitialize.BeginInit() {
            BeginInit();
        }

        void ISupportInitialize.EndInit() {
            EndInit();
        }

        string IFontObject.FontFamily {
            get {
                return FontFamily;
            }
            set {
                FontFamily = value;
            }
        }

        int IFontObject.FontSize {
            get {
                // The cast truncates, so 12.7 is reported as 12 even though RefreshFont rounds the
                // same value to 13.
                return (int)FontSize;
            }

            set {
                // The int widens to double, so every value set through this interface is a
                // whole-number size.
                FontSize = value;
            }
        }

        string IFontObject.InitialFontFamily { get; set; }

        int IFontObject.InitialFontSize { get; set; }
    }
}
