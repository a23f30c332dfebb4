/*
 * Implements a WPF trend chart control that draws a list of curves on a TrendViewerCanvas taken
 * from its template, keeps each curve's value range in step with its own dependency properties,
 * and refreshes the curves either live from a timer or from a frozen history window. Data flows
 * from TrendViewerLogic into the curves: the first canvas SizeChanged loads the latest data and
 * registers a timer whose interval comes from TimeRange and canvas width, and each tick requests
 * one sample. History mode freezes a reference time, and every fetch then spans from that time
 * minus offset minus range up to that time minus offset, using the private m_TimeRange and
 * m_TimeOffset fields. An optional legend window is paired with a draggable hair needle whose
 * pixel distance from the right edge is mapped back to a time for the legend. EndInit has to run
 * before runtime use, since it builds the full name, hooks the logic's events and leads to the
 * cache setup in OnInitialized.
 */
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Dialogs.TrendViewer;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.SignatureInterfaces.Trend;
using Core.Api.Service;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Control = System.Windows.Controls.Control;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;

#pragma warning disable CS1720

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    using Grid = System.Windows.Controls.Grid;

    [HelpID("objects.html#trend-viewer-object")]
    [ControlMetadata(typeof(TrendViewer), DefaultWidth = 600d, DefaultHeight = 300d,
                     DisplayName = "TrendViewerObject", GroupName = "ObjectsGalleryGroupNameHmiControls",
                     FontIconUniCodeCharacter = "\uE45E",
                     Priority = 33, IsKeyPanelType = true)]
    [MappedCFType(typeof(TrendViewerCF))]
    [MappedCFProperty(nameof(FontSize), "FontSizePixels")]
    [MappedCFProperty(nameof(FontWeight), "Bold")]
    [MappedCFProperty(nameof(FontStyle), "Italic")]
    [MappedCFProperty(nameof(Visibility), nameof(Visibility.Visible))]
    [ScriptAdapter(typeof(TrendAdapter))]
    [TemplatePart(Name = "PART_TimeTextScale", Type = typeof(TextScale))]
    [NonRenderableTemplatePart("PART_TimeTextScale")]
    [NonRenderableTemplatePart("PART_LeftHistoryText")]
    [NonRenderableTemplatePart("PART_HistoryText")]
    [NonRenderableTemplatePart("PART_RightHistoryText")]
    [NonRenderableTemplatePart("PART_HistoryMajorScale")]
    [NonRenderableTemplatePart("PART_ValueTextScale")]
    [NonRenderableTemplatePart("PART_ValueTextScaleMax")]
    [NonRenderableTemplatePart("PART_ValueMajorScale")]
    [NonRenderableTemplatePart("PART_ValueMajorScaleMax")]
    [NonRenderableTemplatePart("PART_ValueMinorScale")]
    [NonRenderableTemplatePart("PART_ValueMinorScaleMax")]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Trend.VisibilityViewModel, ControlsIde", SortOrder = 6)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.StyleViewModel, ControlsIde", SortOrder = 5)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Trend.TimeScaleViewModel, ControlsIde", SortOrder = 4)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Trend.TrendValueScaleViewModel, ControlsIde", SortOrder = 3)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Trend.DynamicsViewModel, ControlsIde", SortOrder = 2)]
    [RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Trend.CurvesViewModel, ControlsIde", SortOrder = 1)]
    public class TrendViewer : RenderableControl, ITrendViewer, ITrendViewerCF, ITrendViewerCanvas, INotifyPropertyChanged, IDisposable, ISubItems, ISubItemsBase, IParentContainer, IDisplayName, ITrendViewerSignature, IHibernation
    {
        #region Fields
        // Dependency property identifiers are assigned in the static constructor rather than
        // inline, so the metadata built there decides each default value, change callback and
        // validation rule.
        public static readonly DependencyProperty ValueScaleMaximumProperty;
        public static readonly DependencyProperty ValueScaleMinimumProperty;
        public static readonly DependencyProperty ValueScaleMajorTickCountProperty;
        public static readonly DependencyProperty ValueScaleMinorTickCountProperty;
        public static readonly DependencyProperty TimeScaleMajorTickCountProperty;
        public static readonly DependencyProperty TimeScaleMaximumProperty; 
        public static readonly DependencyProperty TimeScaleMinimumProperty;
        public static readonly DependencyProperty GridLineColorProperty;
        // TimeRange and TimeOffset are the public, bindable values; m_TimeRange and m_TimeOffset
        // further down hold the window actually used for history fetches.
        public static readonly DependencyProperty TimeRangeProperty; 
        public static readonly DependencyProperty TimeOffsetProperty; 
        public static readonly DependencyProperty TimeScaleVisibleProperty;
        public static readonly DependencyProperty HistoryScaleVisibleProperty;
        public static readonly DependencyProperty TimeSpanRowHeightProperty;

        // Resolved lazily, so the date-time service is only looked up when the legend or a history
        // mode first asks for the current local time.
        private readonly ILazy<IDateTimeEditService> m_DateTimeEditService;
        // Created only outside design mode; UpdateInterval dereferences it, so timer registration
        // relies on running outside the designer.
        private readonly TrendViewerHelper m_Helper;
        // Created once in the constructor and never replaced; its ListChanged event drives adding
        // and removing curve visuals on the canvas.
        private readonly CurveList m_Curves;
        private ITimerService m_TimerService;
        private IScreenManager m_ScreenManager;
        private bool m_IsDisposed;
        // Interval the timer callback is registered with, or null when not registered; this makes
        // registering and unregistering idempotent and lets unregistering pass the exact interval
        // used at registration even after TimeRange has changed.
        private int? m_Interval;
        // Taken from the base indicator in OnApplyTemplate; null before the template is applied,
        // which several handlers check.
        private TrendViewerCanvas m_TrendViewerCanvas;
        private Visibility m_GridVisible;
        private PropertyChangedEventHandler m_PropertyChanged;
        private TrendViewerLogic m_TrendViewerLogic;
        private TextScale m_Time;
        private TextScale m_Value;
        private TextScale m_ValueMax;
        private MajorScale m_ValueMajorScale;
        private MajorScale m_ValueMajorScaleMax;
        private MinorScale m_ValueMinorScale;
        private MinorScale m_ValueMinorScaleMax;
        // Hair needle marker and the thin vertical line drawn with it; both exist only while the
        // legend is open and are nulled when it closes.
        private Path m_HairNeedle;
        private Path m_HairNeedleInMemory;
        private TrendViewerLegend m_TrendViewerLegend;
        // Canvas added to the chart's grid cell to host the needle shapes; stays null when the
        // canvas parent is not a Grid.
        private Canvas m_HairNeedleHost;
        // True between a left press inside the needle band and the next left release, while mouse
        // moves reposition the needle.
        private bool m_DragOn;
        private Point m_HairNeedleTouchPoint;
        // Set once the time scale row height has been copied, so later font changes no longer
        // overwrite TimeSpanRowHeight.
        private bool m_TimeSpanRowHeightUpdated;
        private string m_TrendViewerFullName;
        // Reference time for history mode; null until ShowLatestMode or PickDataMode sets it from
        // the date-time service.
        private DateTime? m_HistoryModeFrozenTime;
        // Working copies of the history window; PickDataMode may replace them from its result
        // without writing back to the TimeRange and TimeOffset properties.
        private TimeSpan m_TimeRange;
        private TimeSpan m_TimeOffset;
        #endregion Fields

        #region Constructors

        #pragma warning disable 414
        // Registers every dependency property and overrides inherited metadata; the
        // DefaultStyleKey override makes WPF look up the TrendViewer style, whose template
        // supplies the PART_ elements read in OnApplyTemplate.
        static TrendViewer()
        {
#pragma warning restore 414
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TrendViewer), new FrameworkPropertyMetadata(typeof(TrendViewer)));

            // Font size and font family changes share one callback, which captures the time scale
            // row height once at runtime.
            Control.FontSizeProperty.OverrideMetadata(typeof(TrendViewer), new FrameworkPropertyMetadata(OnFontPropertyChanged));
            Control.FontFamilyProperty.OverrideMetadata(typeof(TrendViewer), new FrameworkPropertyMetadata(OnFontPropertyChanged));

            var valueScaleMaximum = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultYScaleMaximum, OnValueScaleMaximumChanged);
            ValueScaleMaximumProperty = DependencyProperty.Register("ValueScaleMaximum", typeof(double), typeof(TrendViewer), valueScaleMaximum);

            var valueScaleMinimum = new FrameworkPropertyMetadata(0.0, OnValueScaleMinimumChanged);
            ValueScaleMinimumProperty = DependencyProperty.Register("ValueScaleMinimum", typeof(double), typeof(TrendViewer), valueScaleMinimum);

            // The value scale tick defaults are read from the metadata of the scale controls' own
            // properties, so both keep the same defaults without repeating the numbers.
            var valueScaleMajorTickCount = new FrameworkPropertyMetadata(MajorScale.MajorTickCountProperty.DefaultMetadata.DefaultValue);
            // Validation callbacks run on every SetValue; a value they reject makes WPF throw an
            // ArgumentException instead of storing it.
            ValueScaleMajorTickCountProperty = DependencyProperty.Register("ValueScaleMajorTickCount", typeof(int), typeof(TrendViewer), valueScaleMajorTickCount,
                ValidateMajorTickCountValue);

            var valueScaleMinorTickCount = new FrameworkPropertyMetadata(MinorScale.MinorTickCountProperty.DefaultMetadata.DefaultValue);
            ValueScaleMinorTickCountProperty = DependencyProperty.Register("ValueScaleMinorTickCount", typeof(int), typeof(TrendViewer), valueScaleMinorTickCount,
                ValidateMinorTickCountValue);

            var timeScaleMajorTickCount = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultTimeScaleMajorTickCount);
            TimeScaleMajorTickCountProperty = DependencyProperty.Register("TimeScaleMajorTickCount", typeof(int), typeof(TrendViewer), timeScaleMajorTickCount,
                ValidateTickValue);

            var timeScaleMaximum = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultXScaleMaximum, FrameworkPropertyMetadataOptions.None);
            TimeScaleMaximumProperty = DependencyProperty.Register("TimeScaleMaximum", typeof(double), typeof(TrendViewer),
                timeScaleMaximum);

            var timeScaleMinimum = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultXScaleMinimum, FrameworkPropertyMetadataOptions.None);
            TimeScaleMinimumProperty = DependencyProperty.Register("TimeScaleMinimum", typeof(double), typeof(TrendViewer),
                timeScaleMinimum);

            var gridLineColor = new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.None);
            GridLineColorProperty = DependencyProperty.Register("GridLineColor", typeof(Brush), typeof(TrendViewer),
                gridLineColor);

            // TimeRange validation allows zero, but OnTimeRangeChanged ignores zero, so only
            // positive ranges take effect.
            var timeRange = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultTimeRange, FrameworkPropertyMetadataOptions.None, OnTimeRangeChanged);
            TimeRangeProperty = DependencyProperty.Register("TimeRange", typeof(TimeSpan), typeof(TrendViewer), timeRange,
                ValidateTimeRange);

            var timeOffset = new FrameworkPropertyMetadata(TrendViewerLogic.DefaultTimeOffset, FrameworkPropertyMetadataOptions.None, OnTimeOffsetChanged);
            TimeOffsetProperty = DependencyProperty.Register("TimeOffset", typeof(TimeSpan), typeof(TrendViewer), timeOffset);

            // ScaleVisible comes from the base class; overriding its metadata here adds the
            // callback that switches between the history scale and the time scale.
            var scaleVisible = new FrameworkPropertyMetadata(Visibility.Visible, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnScaleVisibleChanged);
            ScaleVisibleProperty.OverrideMetadata(typeof(TrendViewer), scaleVisible);

            var timeScaleVisible = new FrameworkPropertyMetadata((Visibility) Visibility.Visible, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault);
            TimeScaleVisibleProperty = DependencyProperty.Register("TimeScaleVisible", typeof(Visibility), typeof(TrendViewer), timeScaleVisible);

            // The history scale starts hidden because the control starts in live mode;
            // DisplayHistoryItems keeps it and TimeScaleVisible from both being visible.
            var historyScaleVisible = new FrameworkPropertyMetadata((Visibility)Visibility.Hidden, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault);
            HistoryScaleVisibleProperty = DependencyProperty.Register("HistoryScaleVisible", typeof(Visibility), typeof(TrendViewer), historyScaleVisible);

            // Starting height for the time scale row until OnFontPropertyChanged replaces it with
            // the template row's measured height.
            var timeSpanRowHeight = new FrameworkPropertyMetadata(25.0);
            TimeSpanRowHeightProperty = DependencyProperty.Register("TimeSpanRowHeight", typeof(double), typeof(TrendViewer), timeSpanRowHeight);
        }

        // Chains to the parameterless constructor, so the name is assigned after all of the setup
        // there has run.
        public TrendViewer(string name)
            : this()
        {
            Name = name;
        }

        public TrendViewer()
            : this(ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        // Steps run in this order so the curve list and its change hook exist before
        // TrendViewerLogic is built around this instance.
        public TrendViewer(ILazy<IDateTimeEditService> dateTimeEditService)
        {
            m_DateTimeEditService = dateTimeEditService;

            GridVisible = Visibility.Visible;

            SetDefaultStyle();
            // The cast below subscribes to the underlying BindingList event, which reports adds,
            // deletes and resets together with item indexes.
            m_Curves = new CurveList();
            ((BindingList<ICurve>) m_Curves).ListChanged += ValueScale_ListChanged;

            // Seeded with the same defaults as the TimeRange and TimeOffset properties, because
            // property-changed callbacks do not fire for default values and these fields would
            // otherwise start at zero.
            m_TimeRange = TrendViewerLogic.DefaultTimeRange;
            m_TimeOffset = TrendViewerLogic.DefaultTimeOffset;

            TrendViewerLogic = new TrendViewerLogic(this);

            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                m_Helper = new TrendViewerHelper();
            }
        }

        #endregion Constructors
        #region Properties

        // Changing it pushes the value to every curve and refreshes data through
        // OnValueScaleMaximumChanged; the minimum below works the same way.
        [DisplayName("Property_ValueScaleMaximum")]
        public virtual double ValueScaleMaximum
        {
            get
            {
                return (double) GetValue(ValueScaleMaximumProperty);
            }
            set
            {
                SetValue(ValueScaleMaximumProperty, value);
            }
        }

        [DisplayName("Property_ValueScaleMinimum")]
        public virtual double ValueScaleMinimum
        {
            get
            {
                return (double) GetValue(ValueScaleMinimumProperty);
            }
            set
            {
                SetValue(ValueScaleMinimumProperty, value);
            }
        }

        // Accepted values are limited by ValidateMajorTickCountValue; setting a rejected value
        // throws.
        [Description("Number of major ticks in scale.")]
        [DisplayName("Property_ValueScaleMajorTickCount")]
        public virtual int ValueScaleMajorTickCount
        {
            get
            {
                return (int) GetValue(ValueScaleMajorTickCountProperty);
            }
            set
            {
                SetValue(ValueScaleMajorTickCountProperty, value);
            }
        }

        // Accepted values are limited by ValidateMinorTickCountValue; setting a rejected value
        // throws.
        [Description("Number of minor ticks between major ticks in scale.")]
        [DisplayName("Property_ValueScaleMinorTickCount")]
        public virtual int ValueScaleMinorTickCount
        {
            get
            {
                return (int) GetValue(ValueScaleMinorTickCountProperty);
            }
            set
            {
                SetValue(ValueScaleMinorTickCountProperty, value);
            }
        }

        // Accepted values are limited by ValidateTickValue.
        [Bindable(false)]
        [DisplayName("Property_TimeScaleMajorTickCount")]
        public int TimeScaleMajorTickCount
        {
            get
            {
                return (int) GetValue(TimeScaleMajorTickCountProperty);
            }
            set
            {
                SetValue(TimeScaleMajorTickCountProperty, value);
            }
        }

        // Time scale bounds are doubles in the form produced by TrendViewerLogic.DateTimeToDouble;
        // HandleHistorySlider interpolates between them to turn a needle position into a time.
        [Browsable(false)]
        [DisplayName("Property_TimeScaleMaximum")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double TimeScaleMaximum
        {
            get
            {
                return (double) GetValue(TimeScaleMaximumProperty);
            }
            set
            {
                SetValue(TimeScaleMaximumProperty, value);
            }
        }

        [Browsable(false)]
        [DisplayName("Property_TimeScaleMinimum")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double TimeScaleMinimum
        {
            get
            {
                return (double) GetValue(TimeScaleMinimumProperty);
            }
            set
            {
                SetValue(TimeScaleMinimumProperty, value);
            }
        }

        [Bindable(false)]
        [Description("Set and gets the color of gridlines.")]
        [DisplayName("Property_GridLineColor")]
        [Category("PropertyCategory_Colors")]
        public Brush GridLineColor
        {
            get
            {
                return (Brush) GetValue(GridLineColorProperty);
            }
            set
            {
                SetValue(GridLineColorProperty, value);
            }
        }

        // Writing a new positive value re-registers the timer with a recomputed interval and
        // refreshes the curves once the control is initialized.
        [Description("The timerange of the scale.")]
        [DisplayName("Property_TimeRange")]
        public TimeSpan TimeRange
        {
            get
            {
                return (TimeSpan) GetValue(TimeRangeProperty);
            }
            set
            {
                SetValue(TimeRangeProperty, value);
            }
        }

        // Copied into the working offset on change; only in history mode does a change also redraw
        // the time scale and refetch history.
        [Description("The time offset of the scale.")]
        [DisplayName("Property_TimeOffset")]
        public TimeSpan TimeOffset
        {
            get
            {
                return (TimeSpan) GetValue(TimeOffsetProperty);
            }
            set
            {
                SetValue(TimeOffsetProperty, value);
            }
        }

        // Get-only; callers change the list itself, and those changes reach the canvas through
        // ValueScale_ListChanged.
        [DisplayName("Property_Curves")]
        [Localizable(true)]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TrendCurvesEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public virtual CurveList Curves
        {
            get
            {
                return m_Curves;
            }
        }

        // A plain field with change notification rather than a dependency property; the setter
        // raises PropertyChanged even when the value is unchanged.
        [DisplayName("Property_GridVisible")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.VisibilityEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public Visibility GridVisible
        {
            get
            {
                return m_GridVisible;
            }
            set
            {
                m_GridVisible = value;
                FirePropertyChanged("GridVisible");
            }
        }

        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_StyleName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.StyleNameEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string StyleName
        {
            get
            {
                return base.StyleName;
            }
            set
            {
                // Returns early on the same name, so an unchanged style does not re-add the chart
                // visual.
                if (string.Equals(base.StyleName, value))
                {
                    return;
                }
                base.StyleName = value;

                // In designer: after new Visibility or Style we have to recreate the displayed chart in desiger.
                if (!PeldevioDesignerProperties.IsInDesignMode || Curves == null || Curves.Count == 0)
                {
                    return;
                }

                // Relies on m_TrendViewerCanvas having been assigned by OnApplyTemplate; the
                // canvas's parent grid is re-added as a visual child of this control.
                var grid = m_TrendViewerCanvas.Parent as Grid;

                if (grid == null)
                {
                    return;
                }

                AddVisualChild(grid);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool StyleSupportAppearance
        {
            get
            {
                return true;
            }
        }

        // Computed from the template part each time it is read; the setter discards its value, so
        // assignments have no effect. The other margin properties below follow the same pattern
        // for their own parts.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness TimeTextScaleMargin
        {
            get
            {
                return GetMargin(m_Time);
            }
            set
            {
                // Ignore value
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness ValueTextScaleMargin
        {
            get
            {
                return GetMargin(m_Value);
            }
            set
            {
                // Ignore value
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness ValueTextScaleMaxMargin
        {
            get
            {
                return GetMargin(m_ValueMax);
            }
            set
            {
                // Ignore value
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness ValueMajorScaleMargin
        {
            get
            {
                return GetMargin(m_ValueMajorScale);
            }
            set
            {
                // Ignore value
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness ValueMajorScaleMaxMargin
        {
            get
            {
                return GetMargin(m_ValueMajorScaleMax);
            }
            set
            {
                // Ignore value
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness ValueMinorScaleMargin
        {
            get
            {
                return GetMargin(m_ValueMinorScale);
            }
            set
            {
                // Ignore value
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Thickness ValueMinorScaleMaxMargin
        {
            get
            {
                return GetMargin(m_ValueMinorScaleMax);
            }
            set
            {
                // Ignore value
            }
        }

        // Before the template is applied this falls back to the control's Width, which
        // UpdateInterval and the cache setup then use.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double CanvasWidth
        {
            get
            {
                return m_TrendViewerCanvas != null ? m_TrendViewerCanvas.CanvasWidth : Width;
            }
        }

        // Hides the base property only to attach Bindable(false); reads and writes go straight to
        // the base value. Height, IsEnabled and Opacity below do the same with their own
        // attributes.
        [Bindable(false)]
        public new double Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        [Bindable(false)]
        public new double Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        [IsBindable(BindableTargets.Designer)]
        public new bool IsEnabled
        {
            get
            {
                return base.IsEnabled;
            }
            set
            {
                base.IsEnabled = value;
            }
        }

        // Written by DisplayHistoryItems whenever scale visibility or history mode changes.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility HistoryScaleVisible
        {
            get
            {
                return (Visibility) GetValue(HistoryScaleVisibleProperty);
            }
            set
            {
                SetValue(HistoryScaleVisibleProperty, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double TimeSpanRowHeight
        {
            get
            {
                return (double) GetValue(TimeSpanRowHeightProperty);
            }
            set
            {
                SetValue(TimeSpanRowHeightProperty, value);
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Visibility TimeScaleVisible
        {
            get
            {
                return (Visibility)GetValue(TimeScaleVisibleProperty);
            }
            set
            {
                SetValue(TimeScaleVisibleProperty, value);
            }
        }

        // Assigned once in the constructor with this control as its host, so it is not null after
        // construction.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TrendViewerLogic TrendViewerLogic
        {
            get
            {
                return m_TrendViewerLogic;
            }
            private set
            {
                m_TrendViewerLogic = value;
            }
        }
        [Browsable(false)]
        [DefaultValue(Visibility.Visible)]
        public override Visibility Transparent
        {
            get
            {
                return base.Transparent;
            }
            set
            {
                base.Transparent = value;
            }
        }

        [Bindable(false)]
        public new double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
            }
        }

        // Owned by TrendViewerLogic; the legend, the needle and the mouse handlers all read and
        // write LegendVisible and HairNeedlePos through it.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ITrendViewerLegendSettings TrendViewerLegendSettings
        {
            get
            {
                return TrendViewerLogic.TrendViewerLegendSettings;
            }
        }

        // Canvas actual height once the template is applied, else the control's Height; exposed to
        // the logic as ITrendViewerCanvas.CanvasHeight.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected virtual double CurveHeight
        {
            get
            {
                return m_TrendViewerCanvas != null ? m_TrendViewerCanvas.ActualHeight : Height;
            }
        }

        // Rounds CanvasWidth to an int and asks the helper for a sampling interval for that many
        // pixels across TimeRange; m_Helper is null in design mode, so this is only usable at
        // runtime.
        protected virtual int UpdateInterval
        {
            get
            {
                int width = Convert.ToInt32(CanvasWidth);
                return m_Helper.GetSamplingInterval(TimeRange, width);
            }
        }

        // Built in CheckTrendViewerFullName during EndInit; null before that and in design mode.
        protected virtual string FullName
        {
            get
            {
                return m_TrendViewerFullName;
            }
            private set
            {
                m_TrendViewerFullName = value;
            }
        }

        // Resolved on first use and cached in the field; ScreenManager below is resolved the same
        // way.
        private ITimerService TimerService
        {
            get
            {
                return m_TimerService ?? (m_TimerService = ServiceContainerCF.GetServiceSafe<ITimerService>());
            }
        }

        private IScreenManager ScreenManager
        {
            get
            {
                return m_ScreenManager ?? (m_ScreenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>());
            }
        }

        private DateTime? CurrentHistoryTime
        {
            get
            {
                return m_HistoryModeFrozenTime;
            }
            set
            {
                m_HistoryModeFrozenTime = value;
            }
        }

        private TimeSpan CurrentHistoryTimeRange
        {
            get
            {
                return m_TimeRange;
            }
            set
            {
                m_TimeRange = value;
            }
        }

        private TimeSpan CurrentTimeOffset
        {
            get
            {
                return m_TimeOffset;
            }
            set
            {
                m_TimeOffset = value;
            }
        }

        #endregion Properties

        #region Methods

        [Action(true, Name = "ShowTrendViewerLegend", ActionName = "Show Trend Viewer Legend", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.TrendViewerActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ShowTrendLegend.png",
                GroupName = "TrendActionGroup", KeyPanelIsSupported = KeyPanelSupport.All, HeadlessIsSupported = HeadlessSupport.Screen)]
        public void ShowLegend()
        {
            // When called off the UI thread the method re-enters itself on the UI thread and
            // returns, so the legend is only built there.
            if(PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(ShowLegend);
                return;
            }

            // int.MinValue for both coordinates means no explicit position; ShowLegendInternal
            // then skips the screen offset.
            ShowLegendInternal(int.MinValue, int.MinValue);
        }

        [Action(true, Name = "ShowTrendViewerHistory", ActionName = "Trend Viewer History", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.TrendViewerHistoryActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ShowTrendHistory.png",
                GroupName = "TrendActionGroup", KeyPanelIsSupported = KeyPanelSupport.Screen, HeadlessIsSupported = HeadlessSupport.Screen)]
        public void ShowHistory(string trendHistoryMode)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                // Wraps the method group in an Action<string> so the mode argument travels with
                // the marshalled call.
                PeldevioApplication.InvokeSynchronized(new Action<string>(ShowHistory), trendHistoryMode);
                return;
            }

            this.ShowHistoryInternal(trendHistoryMode);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is cast with as, so a template lacking a part leaves its field null and
            // the matching margin getter receives null.
            m_Time = GetTemplateChild("PART_TimeTextScale") as TextScale;
            m_Value = GetTemplateChild("PART_ValueTextScale") as TextScale;
            m_ValueMax = GetTemplateChild("PART_ValueTextScaleMax") as TextScale;
            m_ValueMajorScale = GetTemplateChild("PART_ValueMajorScale") as MajorScale;
            m_ValueMajorScaleMax = GetTemplateChild("PART_ValueMajorScaleMax") as MajorScale;
            m_ValueMinorScale = GetTemplateChild("PART_ValueMinorScale") as MinorScale;
            m_ValueMinorScaleMax = GetTemplateChild("PART_ValueMinorScaleMax") as MinorScale;
            // m_Indicator comes from the base class and the code below uses the canvas without a
            // null check, so the template has to put a TrendViewerCanvas there.
            m_TrendViewerCanvas = m_Indicator as TrendViewerCanvas;
            // Curves loaded before the template was applied get the current value range, then
            // their visuals are added, since ValueScale_ListChanged skipped them while the canvas
            // was null.
            UpdateCurvesValueScaleMinimum();
            UpdateCurvesValueScaleMaximum();
            AddCurvesVisuals();
            // The hair needle host and the mouse handlers are only set up when the canvas sits in
            // a Grid; otherwise m_HairNeedleHost stays null.
            var grid = m_TrendViewerCanvas.Parent as Grid;

            if (grid != null)
            {
                m_HairNeedleHost = new Canvas();

                // The height is parsed from a length string, giving 23 device-independent units;
                // bottom alignment places the host strip along the lower edge of the canvas area.
                m_HairNeedleHost.Height = (double) new LengthConverter().ConvertFromString("23");
                m_HairNeedleHost.Margin = m_TrendViewerCanvas.Margin;
                // The host copies the canvas's row, margin, spans and column so it overlays the
                // same area of the grid.
                Grid.SetRow(m_HairNeedleHost, Grid.GetRow(m_TrendViewerCanvas));
                m_HairNeedleHost.VerticalAlignment = VerticalAlignment.Bottom;

                grid.Children.Add(m_HairNeedleHost);

                // The handlers go on the grid rather than on the needle, so a press anywhere in
                // the needle band can start a drag.
                grid.MouseLeftButtonUp += trendViewerGrid_MouseLeftButtonUp;
                grid.MouseLeftButtonDown += trendViewerGrid_MouseLeftButtonDown;
                grid.MouseMove += trendViewerGrid_MouseMove;

                Grid.SetRowSpan(m_HairNeedleHost, Grid.GetRowSpan(m_TrendViewerCanvas));
                Grid.SetColumnSpan(m_HairNeedleHost, Grid.GetColumnSpan(m_TrendViewerCanvas));
                Grid.SetColumn(m_HairNeedleHost, Grid.GetColumn(m_TrendViewerCanvas));
            }

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // This subscription is one-shot: WorkArea_SizeChanged removes itself after loading
            // data and starting the timer on the first layout.
            m_TrendViewerCanvas.SizeChanged += WorkArea_SizeChanged;
        }

        /// <summary>
        /// Override to perform more complex initialization.
        /// </summary>
        public override void EndInit()
        {
            // FullName has to be built before base.EndInit, since base.EndInit raises
            // OnInitialized, which passes FullName to the trend cache.
            CheckTrendViewerFullName();

            // Per-curve visibility from the legend settings is copied by index, so CurveVisibility
            // needs at least as many entries as there are curves.
            if (TrendViewerLegendSettings != null && TrendViewerLegendSettings.CurveVisibility != null)
            {
                for (int i = 0; i < Curves.Count; i++)
                {
                    Curves[i].IsVisible = TrendViewerLegendSettings.CurveVisibility[i];
                }
            }

            // Event hookups happen after the curves are loaded, so every curve present at this
            // point is wired for repaint.
            TrendViewerLogic.HookUpTrendDataServiceEvents();

            TrendViewerLogic.HookUpRepaintEventsForCurves();

            base.EndInit();
        }
        #region ITrendViewer Members
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ShowLegend(int x, int y)
        {
            // Unlike the parameterless overload this does not marshal to the UI thread; x and y
            // are relative to the main screen's content area.
            ShowLegendInternal(x, y);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Registers this viewer's range, name and width with the shared cache; CanvasWidth may
            // still be the control's Width here if the template is not yet applied.
            if(!PeldevioDesignerProperties.IsInDesignMode)
                TrendViewerLogic.UpdateCacheForTrendViewers(TimeRange, FullName, (int)CanvasWidth);
        }
        protected virtual void RegisterTrendOnTimer()
        {
            // Skips when already registered, so repeated calls from SizeChanged, activation and
            // TimeRange changes never register twice, and no registration happens after disposal.
            if (m_Interval.HasValue || m_IsDisposed)
            {
                return;
            }

            // The interval is computed once and remembered, so a later unregister passes the same
            // value even if TimeRange or width changed meanwhile.
            m_Interval = UpdateInterval;
            TimerService.Register(m_Interval.Value, TimerRegisterCallback);
        }

        protected virtual void UnregisterTrendOnTimer()
        {
            // A no-op when not registered; otherwise the callback is removed under the stored
            // interval and the field cleared.
            if (!m_Interval.HasValue)
            {
                return;
            }

            TimerService.Unregister(m_Interval.Value, TimerRegisterCallback);
            m_Interval = null;
        }

        protected virtual ICurve AddCurve(ICurve curve)
        {
            // A null argument creates a fresh curve with the next free CurveN name; adding it
            // raises ListChanged, which draws it, before the Curves notification.
            if (curve == null)
            {
                curve = CreateNewCurve();
            }
            m_Curves.Add(curve);
            FirePropertyChanged("Curves");

            return curve;
        }

        protected virtual bool RemoveCurve(ICurve curve)
        {
            // Notifies only when the curve was actually in the list; a removal raises ItemDeleted,
            // which resyncs the canvas.
            bool result = m_Curves.Remove(curve);
            if (result == true)
            {
                FirePropertyChanged("Curves");
            }

            return result;
        }

        protected virtual void FirePropertyChanged(string propertyName)
        {
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void UpdateCurves()
        {
            UpdateCurvesInternal(this);
        }
        #endregion


        static void UpdateCurvesInternal(TrendViewer trendViewer)
        {
            // Refreshes data only at runtime and only once the timer is registered; before the
            // first canvas SizeChanged, value scale changes update the curves' range but fetch
            // nothing.
            if (!PeldevioDesignerProperties.IsInDesignMode && trendViewer.m_Interval != null)
            {
                // Live mode reloads the latest data; history mode reloads the frozen window from
                // GetHistoricalFromTime to GetHistoricalToTime.
                if (trendViewer.TrendViewerLogic.IsHistoryMode == false)
                    trendViewer.TrendViewerLogic.UpdateCurvesWithLatestData();
                else
                {
                    trendViewer.TrendViewerLogic.UpdateCurvesWithHistoricalData(GetHistoricalFromTime(trendViewer), GetHistoricalToTime(trendViewer));
                }
            }
        }

        private static void DisplayHistoryItems(TrendViewer trendViewer)
        {
            // Shows at most one of the two scales: the history scale in history mode, the time
            // scale in live mode, and neither when ScaleVisible is not Visible.
            trendViewer.HistoryScaleVisible = (trendViewer.ScaleVisible == Visibility.Visible && trendViewer.TrendViewerLogic.IsHistoryMode) ? Visibility.Visible : Visibility.Hidden;
            trendViewer.TimeScaleVisible = (trendViewer.ScaleVisible == Visibility.Visible && !trendViewer.TrendViewerLogic.IsHistoryMode) ? Visibility.Visible : Visibility.Hidden;
        }

        private static void OnTimeRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trendViewer = (TrendViewer) d;

            // A zero range passes validation but is ignored here, leaving the working range, the
            // timer and the curves unchanged.
            if (trendViewer.TimeRange == TimeSpan.Zero)
            {
                return;
            }

            // Copies the new value into the working history range, replacing any range set earlier
            // by PickDataMode.
            trendViewer.m_TimeRange = trendViewer.TimeRange;

            // The designer has no data or timer, so only the time scale bounds are set: from the
            // default end date minus the range up to the default maximum.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                trendViewer.TimeScaleMaximum = TrendViewerLogic.DefaultXScaleMaximum;
                trendViewer.TimeScaleMinimum = TrendViewerLogic.DateTimeToDouble(TrendViewerLogic.DefaultEndDate - trendViewer.TimeRange);
                return;
            }

            // Before initialization nothing more is done; OnInitialized and the first SizeChanged
            // set up the cache and timer instead.
            if (!trendViewer.IsInitialized)
            {
                return;
            }

            // Order matters: unregistering uses the interval stored for the old range, the cache
            // is updated for the new range, and registering computes the interval for the new
            // range.
            trendViewer.UnregisterTrendOnTimer();
            trendViewer.TrendViewerLogic.UpdateCacheForTrendViewers(trendViewer.TimeRange, trendViewer.FullName, (int)trendViewer.CanvasWidth);
            trendViewer.RegisterTrendOnTimer();
            UpdateCurvesInternal(trendViewer);
        }

        private static bool ValidateTimeRange(object value)
        {
            // Rejects negative spans; zero passes.
            return ((TimeSpan)value) >= TimeSpan.Zero;
        }

        private static bool ValidateMinorTickCountValue(object value)
        {
            var tickCount = (int) value;
            // Accepted only when Between(0, 24) returns the value unchanged; the two validators
            // below use the same test with other bounds.
            return tickCount == tickCount.Between(0, 24);
        }

        private static bool ValidateMajorTickCountValue(object value)
        {
            var tickCount = (int) value;
            // Same test with bounds 2 and 13.
            return tickCount == tickCount.Between(2, 13);
        }

        private static bool ValidateTickValue(object value)
        {
            var tickCount = (int) value;
            // Same test with bounds 0 and 11, used for TimeScaleMajorTickCount.
            return tickCount == tickCount.Between(0, 11);
        }

        private static void OnValueScaleMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trendViewer = (TrendViewer) d;
            // Copies the new maximum to every curve, then refetches data if the timer is running.
            trendViewer.UpdateCurvesValueScaleMaximum();
            UpdateCurvesInternal(trendViewer);
        }

        private static void OnFontPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            TrendViewer trendViewer = (TrendViewer) d;
            // Once the height has been captured, further font changes are ignored.
            if(trendViewer.m_TimeSpanRowHeightUpdated)
            {
                return;
            }

            // The row definition is a template child; before the template is applied it is null
            // and the capture waits for a later font change.
            RowDefinition timeScaleRowDefinition = trendViewer.GetTemplateChild("TimeScaleRowDefinition") as RowDefinition;
            if (timeScaleRowDefinition == null)
            {
                return;
            }

            // Stores the row's measured ActualHeight and sets the flag, so this copy happens at
            // most once per control.
            trendViewer.TimeSpanRowHeight = timeScaleRowDefinition.ActualHeight;
            trendViewer.m_TimeSpanRowHeightUpdated = true;
        }

        private static void OnValueScaleMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trendViewer = (TrendViewer) d;
            trendViewer.UpdateCurvesValueScaleMinimum();
            UpdateCurvesInternal(trendViewer);
        }

        private static void OnScaleVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Recomputes which of the time scale and history scale is visible.
            DisplayHistoryItems((TrendViewer) d);
        }

        private static void OnTimeOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var trendViewer = (TrendViewer) d;
            // The working offset is updated in both modes, so a later entry into history mode uses
            // it.
            trendViewer.CurrentTimeOffset = trendViewer.TimeOffset;

            if(trendViewer.TrendViewerLogic.IsHistoryMode == false)
            {
                return;
            }

            // In history mode the time scale is redrawn, the window refetched and the legend time
            // realigned with the needle.
            trendViewer.UpdateTimeScale();

            // Update data for the time scale
            trendViewer.TrendViewerLogic.UpdateCurvesWithHistoricalData(GetHistoricalFromTime(trendViewer), GetHistoricalToTime(trendViewer));

            trendViewer.HandleHistorySlider();
        }

        private static DateTime GetHistoricalFromTime(TrendViewer trendViewer)
        {
            // CurrentHistoryTime is nullable, so the lifted subtraction yields null when no
            // reference time is set and GetValueOrDefault then returns DateTime.MinValue. Example:
            // reference 12:00, offset 1 h and range 10 min give a window from 10:50 to 11:00.
            var fromTime = trendViewer.CurrentHistoryTime - trendViewer.CurrentTimeOffset - trendViewer.CurrentHistoryTimeRange;
            return fromTime.GetValueOrDefault();
        }

        private static DateTime GetHistoricalToTime(TrendViewer trendViewer)
        {
            // End of the history window: reference time minus offset, also DateTime.MinValue when
            // no reference time is set.
            var toTime = trendViewer.CurrentHistoryTime - trendViewer.CurrentTimeOffset;
            return toTime.GetValueOrDefault();
        }
       

        private void ValueScale_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Changes before the template is applied are ignored; OnApplyTemplate adds visuals for
            // all curves at that point.
            if (m_TrendViewerCanvas == null || m_IsDisposed == true)
            {
                return;
            }

            // Curve was added to the base list?
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                // NewIndex locates the added item; the cast to Curve requires list items to be
                // Curve instances.
                ICurve newly_added_item = m_Curves[e.NewIndex];
                m_TrendViewerCanvas.AddCurve((Curve) newly_added_item);
            }

            // Curve was deleted or cleared from the base list?
            if (e.ListChangedType == ListChangedType.ItemDeleted || e.ListChangedType == ListChangedType.Reset)
            {
                // For deletes and resets the remaining list is passed, so the canvas works from
                // what is left rather than from the removed item.
                m_TrendViewerCanvas.RemoveCurves(m_Curves);
            }
        }

        private void TimerRegisterCallback(int interval, bool immediately)
        {
            // The timer's arguments are not used; each tick requests one sample and moves the
            // legend time to follow the needle as the scale advances.
            TrendViewerLogic.UpdateCurvesWithOneSample();
            HandleHistorySlider();
        }

        private void WorkArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs on the first size change only: loads the latest data, starts the timer, reopens
            // the legend if the settings say it was visible, then unsubscribes.
            TrendViewerLogic.UpdateCurvesWithLatestData();
            RegisterTrendOnTimer();

            if (TrendViewerLegendSettings.LegendVisible)
            {
                ShowLegendInternal(int.MinValue, int.MinValue);
            }

            m_TrendViewerCanvas.SizeChanged -= WorkArea_SizeChanged;
        }

        private void trendViewerGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_DragOn)
            {
                // X is measured inside the needle host and turned into a distance from its right
                // edge, the unit UpdateHairNeedlePosition expects.
                var mainGridPos = Mouse.GetPosition(m_HairNeedleHost);
                UpdateHairNeedlePosition(m_HairNeedleHost.ActualWidth - mainGridPos.X);
            }
        }

        private void trendViewerGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the drag only while the legend is visible; the needle exists then, because
            // ShowLegendInternal creates it when the canvas sits in a Grid, which is also when
            // these handlers are attached.
            if (TrendViewerLegendSettings.LegendVisible)
            {
                m_DragOn = false;
                m_HairNeedle.ReleaseMouseCapture();
            }
        }

        private void trendViewerGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_HairNeedleTouchPoint = Mouse.GetPosition(m_HairNeedleHost);
            
            // Only presses with Y from 0 to 27 inside the needle host can start a drag; others
            // fall through the two checks below.
            if (m_HairNeedleTouchPoint.Y > 27)
            {
                return;
            }

            if (m_HairNeedleTouchPoint.Y < 0)
            {
                return;
            }

            if (TrendViewerLegendSettings.LegendVisible)
            {
                // The press jumps the needle to the pointer, measured from the canvas's right
                // edge, and capturing the mouse keeps moves and the release coming while the
                // pointer is outside the grid.
                UpdateHairNeedlePosition(m_TrendViewerCanvas.ActualWidth - m_HairNeedleTouchPoint.X);
                m_HairNeedle.CaptureMouse();
                m_DragOn = true;
            }
        }

        private ICurve CreateNewCurve()
        {
            Curve newCurve = new Curve();
            int curveNumber = GetNextCurveNumber();
            // Names the curve Curve followed by one more than the first free index.
            newCurve.DisplayName = string.Format("Curve{0}", curveNumber + 1);
            return newCurve;
        }

        private int GetNextCurveNumber()
        {
            // Returns the first position whose name differs from CurveN with N = position + 1, or
            // the count if all match. Example: names Curve1, Curve3 give 1, so the new curve is
            // Curve2; names Curve1, Curve2 give 2 and Curve3. string.Compare here is
            // case-sensitive and culture-aware.
            for (int i = 0; i < m_Curves.Count; i++)
            {
                if (string.Compare(m_Curves[i].DisplayName, String.Format("Curve{0}", i + 1)) != 0)
                {
                    return i;
                }
            }

            return m_Curves.Count;
        }

        private void AddCurvesVisuals()
        {
            // Adds a visual for every curve already in the list.
            foreach (ICurve curve in m_Curves)
            {
                m_TrendViewerCanvas.AddCurve((Curve) curve);
            }
        }

        private void UpdateTimeScale()
        {
            TrendViewerLogic.UpdateTimeScale();
        }

        private void ShowLegendInternal(int x, int y)
        {
            // An open legend is left untouched, so repeated calls neither move it nor create a
            // second window.
            if (m_TrendViewerLegend == null)
            {
                // Determine the location of the legend dialog
                if (x != int.MinValue && y != int.MinValue)
                {
                    // Explicit coordinates are shifted by the main screen's content location; the
                    // MinValue pair is passed on unchanged.
                    System.Drawing.Point pointOffset = ScreenManager.MainScreen.ContentLocation;
                    x = x + pointOffset.X;
                    y = y + pointOffset.Y;
                }

                m_TrendViewerLegend = new TrendViewerLegend(this, null, x, y);
                // Calls the Win32 SetWindowLong on the legend form's handle, passing the main
                // screen's window handle as the new value.
                SetWindowLong(new HandleRef(m_TrendViewerLegend, m_TrendViewerLegend.Handle), -8, ScreenManager.MainScreen.WindowHandle.ToInt32());
                // The legend starts at the current local time; HandleHistorySlider replaces it
                // once the needle is positioned.
                m_TrendViewerLegend.TimePos = m_DateTimeEditService.Value.LocalTime;
                m_TrendViewerLegend.Show(new WinFormsInWpfHost(this));

                // Needle shapes are only built when the canvas sits in a Grid, the same condition
                // under which OnApplyTemplate created m_HairNeedleHost.
                if ((m_TrendViewerCanvas.Parent as Grid) != null)
                {
                    if (m_HairNeedle == null)
                    {
                        m_HairNeedle = new Path();

                        // The marker's outline comes from path markup and is stretched to 29 by 30
                        // units; its top is placed 31 units down in the host.
                        m_HairNeedle.Data = (Geometry) new GeometryConverter().ConvertFromString("M 6.9299984,21.624999 -0.06999636,21.624999 -0.06999636,7.3200035 7.9299984,-0.63000488 14.929998,6.3700027 14.929998,21.624999 8.2200007,21.624999 8.2200007,14.574002 7.5200004,13.87401 7.2200002,13.87401 6.9299984,14.574002 6.9299984,21.624999 z M 0.13000298,14.924002 0.82997458,15.624997 6.2299986,15.624997 6.929999,14.924002 6.929999,7.7200012 3.5246024,4.2900009 0.13000298,7.7200012 0.13000298,14.924002 z");
                        m_HairNeedle.Height = 30;
                        m_HairNeedle.Name = "HairNeedle";
                        m_HairNeedle.Width = 29;
                        m_HairNeedle.Stretch = Stretch.Fill;
                        m_HairNeedle.Fill = (Brush) new BrushConverter().ConvertFromString("#FFB535F7");
                        m_HairNeedle.Stroke = (Brush) new BrushConverter().ConvertFromString("#FFB535F7");
                        Canvas.SetTop(m_HairNeedle, 31);

                        m_HairNeedleHost.Children.Add(m_HairNeedle);
                    }

                    if (m_HairNeedleInMemory == null)
                    {
                        // The vertical line's height is read once from the canvas here and is not
                        // resized afterwards while the legend stays open.
                        m_HairNeedleInMemory = new Path();

                        m_HairNeedleInMemory.Width = 2;
                        m_HairNeedleInMemory.Name = "HairNeedleInMemory";
                        m_HairNeedleInMemory.Data = (Geometry)new GeometryConverter().ConvertFromString("M 100,50 100,0");
                        m_HairNeedleInMemory.Height = m_TrendViewerCanvas.ActualHeight;
                        m_HairNeedleInMemory.Stretch = Stretch.Fill;
                        m_HairNeedleInMemory.Stroke = (Brush)new BrushConverter().ConvertFromString("#C0FFFFFF");
                        m_HairNeedleInMemory.Fill = (Brush)new BrushConverter().ConvertFromString("#FFB535F7");
                        // The negative left margin shifts the line relative to the marker, which
                        // shares the same Canvas.Left.
                        m_HairNeedleInMemory.Margin = new Thickness(-31, 0, 0, 0);

                        m_HairNeedleInMemory.StrokeThickness = 3;
                        m_HairNeedleInMemory.VerticalAlignment = VerticalAlignment.Bottom;
                        m_HairNeedleHost.Children.Add(m_HairNeedleInMemory);
                    }
                }

                // LegendVisible is set before positioning because UpdateHairNeedlePosition does
                // nothing while it is false; the stored HairNeedlePos puts the needle back where
                // it was last left.
                TrendViewerLegendSettings.LegendVisible = true;
                UpdateHairNeedlePosition(TrendViewerLegendSettings.HairNeedlePos);
            }
        }

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        private void UpdateHairNeedlePosition(double width)
        {
            if (TrendViewerLegendSettings.LegendVisible)
            {
                // Takes a distance from the canvas's right edge and turns it into a left
                // coordinate offset by a third of the needle width. Example: canvas 600 wide,
                // needle 29 wide, distance 100 gives x = 600 - 100 - 9.67 = 490.33; distance -50
                // gives 640.33, which the upper clamp cuts to 590.33.
                double x = m_TrendViewerCanvas.ActualWidth - width - (m_HairNeedle.Width / 3);

                // The two clamps keep the needle from running further left than a third of its
                // width or closer to the right edge than a third of its width.
                if (x < -m_HairNeedle.ActualWidth / 3)
                {
                    x = -m_HairNeedle.ActualWidth / 3;
                }

                if (x > m_TrendViewerCanvas.ActualWidth - m_HairNeedle.Width / 3)
                {
                    x = m_TrendViewerCanvas.ActualWidth - (m_HairNeedle.Width / 3);
                }

                Canvas.SetLeft(m_HairNeedle, x);
                Canvas.SetLeft(m_HairNeedleInMemory, x);

                // Recomputing from the clamped x makes the stored position match what is drawn; in
                // the example above 100 is stored, and the clamped case stores 0. The int cast
                // truncates.
                width = m_TrendViewerCanvas.ActualWidth - x - m_HairNeedle.Width / 3;
                TrendViewerLegendSettings.HairNeedlePos = (int) width;

                // Keeps the legend's time in step with the new needle position.
                HandleHistorySlider();
            }
        }

        private void CloseTrendLegendInternal(bool hideLegend)
        {
            // Passing false keeps LegendVisible as stored, as Dispose does; true also records the
            // legend as hidden for later SizeChanged checks.
            if (hideLegend == true)
            {
                TrendViewerLegendSettings.LegendVisible = false;
            }

            if (m_HairNeedleHost != null)
            {
                m_HairNeedleHost.Children.Remove(m_HairNeedleInMemory);

                m_HairNeedleHost.Children.Remove(m_HairNeedle);

                // Nulling both shapes lets the next ShowLegendInternal build them again.
                m_HairNeedleInMemory = null;

                m_HairNeedle = null;
            }

            m_TrendViewerLegend?.Close();
            
            // Clearing the field is what allows ShowLegendInternal to open a new legend later.
            m_TrendViewerLegend = null;
        }

        private void HandleHistorySlider()
        {
            if (m_TrendViewerLegend == null)
            {
                return;
            }

            // Maps the needle's distance from the right edge linearly onto the time scale.
            // Example: minimum 100, maximum 200, needle 50 px from the right on a 500 px canvas
            // gives 200 - 100 × 50 / 500 = 190, which is converted back to a DateTime for the
            // legend.
            double hairNeedleTime = TimeScaleMaximum - ((TimeScaleMaximum - TimeScaleMinimum) * TrendViewerLegendSettings.HairNeedlePos) / m_TrendViewerCanvas.ActualWidth;
            m_TrendViewerLegend.TimePos = TrendViewerLogic.DoubleToDateTime(hairNeedleTime);
        }

        private void ShowHistoryInternal(string trendHistoryMode)
        {
            // Dispatches on the mode string: ShowLatest enters history mode with a frozen time,
            // ShowHistory leaves it, UpdateLatest toggles between the two, and any other string,
            // including null, goes to PickDataMode.
            switch (trendHistoryMode)
            {
                case "ShowLatest":
                    {
                        ShowLatestMode();
                        break;
                    }
                case "ShowHistory":
                    {
                        ShowHistoryMode();
                        break;
                    }
                case "UpdateLatest":
                    {
                        UpdateLatestMode();
                        break;
                    }
                default:
                    {
                        PickDataMode();
                        break;
                    }
            }
        }

        private void ShowLatestMode()
        {
            // The reference time is frozen only on entry; if already in history mode the existing
            // time is kept and the same window is refetched.
            if(TrendViewerLogic.IsHistoryMode == false)
            {
                CurrentHistoryTime = m_DateTimeEditService.Value.LocalTime;
                TrendViewerLogic.EnterHistoryMode();
            }

            DisplayHistoryItems(this);
            TrendViewerLogic.UpdateCurvesWithHistoricalData(CurrentHistoryTime.Value - CurrentTimeOffset - CurrentHistoryTimeRange, CurrentHistoryTime.Value - CurrentTimeOffset);
        }

        private void ShowHistoryMode()
        {
            // Does nothing outside history mode; otherwise returns to live data and swaps the
            // visible scale back.
            if (TrendViewerLogic.IsHistoryMode == false)
            {
                return;
            }

            TrendViewerLogic.LeaveHistoryMode();
            DisplayHistoryItems(this);
        }

        private void UpdateLatestMode()
        {
            // Toggles: in history mode it leaves it, otherwise it enters it through
            // ShowLatestMode.
            if (TrendViewerLogic.IsHistoryMode == true)
            {
                ShowHistoryMode();
            }
            else
            {
                ShowLatestMode();
            }
        }

        private void PickDataMode()
        {
            // Outside history mode the reference time is taken from now; inside it the frozen time
            // is kept, so the window passed in is the one already shown.
            if (TrendViewerLogic.IsHistoryMode == false)
            {
                CurrentHistoryTime = m_DateTimeEditService.Value.LocalTime;
            }

            TrendHistoryData historyData = new TrendHistoryData();
            
            // The do/while(false) body runs once and gives the null check a break target.
            do
            {
                historyData.StartDate = CurrentHistoryTime.Value - CurrentTimeOffset - CurrentHistoryTimeRange;
                historyData.EndDate = CurrentHistoryTime.Value - CurrentTimeOffset;

                // A null result stops here and leaves the working range and offset unchanged.
                historyData = TrendViewerLogic.ShowHistory(historyData);

                if (historyData == null)
                {
                    break;
                }

                DisplayHistoryItems(this);
                // The returned range and offset overwrite only the working fields; the TimeRange
                // and TimeOffset properties keep their values.
                CurrentHistoryTimeRange = historyData.TimeRange;
                CurrentTimeOffset = historyData.GetTimeOffset(CurrentHistoryTime.Value);//updates only TimeOffset without updating the history
                TrendViewerLogic.UpdateCurvesWithHistoricalData(CurrentHistoryTime.Value - CurrentTimeOffset - CurrentHistoryTimeRange, CurrentHistoryTime.Value - CurrentTimeOffset);

            } while (false);
        }

        private void CheckTrendViewerFullName()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // When the name starts with that prefix, only its first two characters are removed.
            var trendViewName = Name.StartsWith("01N_") ? Name.Substring(2) : Name;
            // The ancestor lookup's result is used without a null check, so the viewer is expected
            // to sit under an IScreen at runtime.
            string screenName = this.FindAncestor<IScreen>().Name;

            // Example: screen Main and viewer Trend1 give $screen/Main/$local\Trend1; the verbatim
            // string keeps the backslash literal.
            FullName = string.Format(@"$screen/{0}/$local\{1}", screenName, trendViewName);
        }

        private void UpdateCurvesValueScaleMinimum()
        {
            // Applied to every curve; called when the template is applied and whenever the
            // property changes, as is the maximum version below.
            foreach (var curve in Curves)
            {
                curve.ValueScaleMinimum = ValueScaleMinimum;
            }
        }

        private void UpdateCurvesValueScaleMaximum()
        {
            foreach (var curve in Curves)
            {
                curve.ValueScaleMaximum = ValueScaleMaximum;
            }
        }

        #endregion Methods

        #region ITrendViewerCF implementation
        // Exposes the font family as its Source string.
        string ITrendViewerCF.FontFamily { get { return FontFamily.Source; } }
        #endregion ITrendViewerCF implementation

        #region INotifyPropertyChanged Members
        // Explicit event backed by m_PropertyChanged, which FirePropertyChanged invokes.
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }
        #endregion INotifyPropertyChanged Members

        #region ITrendViewer Members



        string ITrendViewer.Name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        Visibility ITrendViewer.GridVisible
        {
            get
            {
                return GridVisible;
            }
            set
            {
                GridVisible = value;
            }
        }

        int ITrendViewer.TimeScaleMajorTickCount
        {
            get
            {
                return TimeScaleMajorTickCount;
            }
            set
            {
                TimeScaleMajorTickCount = value;
            }
        }

        ICurve ITrendViewer.AddCurve(ICurve curve)
        {
            // Interface members forward to the protected virtual versions, so overrides in derived
            // classes also apply here.
            return AddCurve(curve);
        }

        bool ITrendViewer.RemoveCurve(ICurve curve)
        {
            return RemoveCurve(curve);
        }
        #endregion ITrendViewer Members
        #region ITrendViewerCF Members

        TimeSpan ITrendViewerCF.TimeRange
        {
            get
            {
                return TimeRange;
            }
            set
            {
                // Writes through the dependency property, so validation and OnTimeRangeChanged run
                // for this interface too.
                TimeRange = value;
            }
        }

        ICurveList ITrendViewerCF.Curves
        {
            get
            {
                return Curves;
            }
        }

        string ITrendViewerCF.FullName
        {
            get
            {
                return FullName;
            }
        }

        int ITrendViewerCF.ValueScaleMajorTickCount
        {
            get
            {
                return ValueScaleMajorTickCount;
            }
            set
            {
                ValueScaleMajorTickCount = value;
            }
        }

        int ITrendViewerCF.ValueScaleMinorTickCount
        {
            get
            {
                return ValueScaleMinorTickCount;
            }
            set
            {
                ValueScaleMinorTickCount = value;
            }
        }

        ITrendViewerLegendSettings ITrendViewerCF.TrendViewerLegendSettings
        {
            get
            {
                return TrendViewerLegendSettings;
            }
        }

        TimeSpan ITrendViewerCF.TimeOffset
        {
            get
            {
                return TimeOffset;
            }
            set
            {
                TimeOffset = value;
            }
        }

        int ITrendViewerCF.UpdateInterval
        {
            get
            {
                // Only usable at runtime, as m_Helper is not created in design mode.
                return UpdateInterval;
            }
        }

        void ITrendViewerCF.ShowLegend()
        {
            ShowLegend();
        }

        void ITrendViewerCF.ShowLegend(int x, int y)
        {
            ShowLegend(x, y);
        }

        void ITrendViewerCF.ShowHistory(string trendHistoryMode)
        {
            ShowHistory(trendHistoryMode);
        }

        void ITrendViewerCF.CloseTrendLegend()
        {
            // Closing through the interface also records the legend as hidden.
            CloseTrendLegendInternal(true);
        }

        void ITrendViewerCF.InvalidateWorkArea()
        {
        }

        void ITrendViewerCF.RecreateWorkArea()
        {
            // Reloads the latest data into the curves.
            TrendViewerLogic.UpdateCurvesWithLatestData();
        }

        void ITrendViewerCF.UpdateCurves()
        {
            UpdateCurves();
        }
        #endregion ITrendViewerCF Members
        #region ITrendViewerCanvas Members
        double ITrendViewerCanvas.ValueScaleMaximum
        {
            get
            {
                return ValueScaleMaximum;
            }
            set
            {
                ValueScaleMaximum = value;
            }
        }

        double ITrendViewerCanvas.ValueScaleMinimum
        {
            get
            {
                return ValueScaleMinimum;
            }
            set
            {
                ValueScaleMinimum = value;
            }
        }

        double ITrendViewerCanvas.TimeScaleMaximum
        {
            get
            {
                return TimeScaleMaximum;
            }
            set
            {
                TimeScaleMaximum = value;
            }
        }

        double ITrendViewerCanvas.TimeScaleMinimum
        {
            get
            {
                return TimeScaleMinimum;
            }
            set
            {
                TimeScaleMinimum = value;
            }
        }

        double ITrendViewerCanvas.CanvasWidth
        {
            get
            {
                return CanvasWidth;
            }
        }

        double ITrendViewerCanvas.CanvasHeight
        {
            get
            {
                // Reports the canvas height, falling back to Height before the template is
                // applied.
                return CurveHeight;
            }
        }
        #endregion ITrendViewerCanvas Members
        #region IDisposable Members
        public void Dispose()
        {
            // The public entry point for cleanup; the class declares no finalizer.
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return early.
            if (m_IsDisposed == true)
            {
                return;
            }

            if (disposing)
            {
                // The timer callback is unregistered before TrendViewerLogic is disposed.
                UnregisterTrendOnTimer();

                if (TrendViewerLogic != null)
                {
                    TrendViewerLogic.Dispose();
                }

                if (m_TrendViewerCanvas != null)
                {
                    // Detaches the one-shot size handler in case the first layout never happened,
                    // and the grid mouse handlers added in OnApplyTemplate.
                    m_TrendViewerCanvas.SizeChanged -= WorkArea_SizeChanged;

                    var grid = m_TrendViewerCanvas.Parent as Grid;

                    if (grid != null)
                    {
                        grid.MouseLeftButtonDown -= trendViewerGrid_MouseLeftButtonDown;
                        grid.MouseLeftButtonUp -= trendViewerGrid_MouseLeftButtonUp;
                        grid.MouseMove -= trendViewerGrid_MouseMove;
                    }
                }

                // Passing false closes the legend window and removes the needle but leaves
                // LegendVisible as stored.
                CloseTrendLegendInternal(false);
            }

            // Set even when disposing is false; it blocks later timer registration and list change
            // handling.
            m_IsDisposed = true;
        }
        #endregion IDisposable Members

        #region ISubItemsBase Members

        ICollection ISubItemsBase.Items
        {
            get
            {
                // Exposes the curve list as the sub-items collection.
                return Curves;
            }
        }

        #endregion ISubItemsBase Members

        #region IParentContainer Members

        object IParentContainer.Parent
        {
            get
            {
                // Always reports no parent container.
                return null;
            }
        }

        #endregion IParentContainer Members

        #region IDisplayName Members

        string IDisplayName.DisplayName
        {
            get
            {
                return Name;
            }
        }

        #endregion IDisplayName Members

        #region ITrendViewerSignature Members
        void ITrendViewerSignature.RegisterTrendOnTimer()
        {
            // Lets the signature interface start and stop the update timer under the same
            // idempotent rules.
            RegisterTrendOnTimer();
        }

        void ITrendViewerSignature.UnregisterTrendOnTimer()
        {
            UnregisterTrendOnTimer();
        }
        #endregion ITrendViewerSignature Members

        #region IHibernation Members

        void IHibernation.OnDeactivated()
        {
            // Deactivation stops updates and closes the legend, recording it as hidden.
            UnregisterTrendOnTimer();
            CloseTrendLegendInternal(true);
        }

        void IHibernation.OnActivated()
        {
            // Activation restarts the timer, a no-op if already registered or disposed, and
            // reloads the latest data.
            RegisterTrendOnTimer();
            TrendViewerLogic.UpdateCurvesWithLatestData();
        }

        #endregion IHibernation Members
    }
}
#pragma warning restore CS1720
