/*
 * Draws a scrolling trend chart. A cached work-area bitmap holds the grid and the plotted samples,
 * and time texts, value texts, tick marks and a hair-needle cursor are painted around it. In live
 * mode a timer-service callback asks TrendViewerLogic for one sample per curve, shifts the bitmap
 * left by a computed number of pixels and draws the newest samples into the freed strip. In
 * history mode that callback returns at once, and curves are instead filled for a fixed window
 * ending at the time history was entered minus TimeOffset. The first DrawBackground call
 * initializes the trend: it loads data, registers the timer and clears the bitmap. Until then,
 * most setters only store their values. Layout values such as the indicator rectangle and the grid
 * spacing are computed together the first time IndicatorArea is read while its cached rectangle is
 * empty.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Dialogs.TrendViewer;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.SignatureInterfaces.Trend;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// The explicit ITrendViewerCF, ITrendViewerCanvas and ITrendViewerCFSignature members at the
    /// end of the class only forward to the public and protected members here, so any behaviour
    /// change belongs in those members.
    /// </summary>
    [ScriptAdapter(typeof(TrendCFAdapterBase))]
    public class TrendViewerCF : ScaleDynamicsBaseCF, ITrendViewerCF, ITrendViewerCanvas, ITrendViewerCFSignature
    {
        #region old TrendViewerCF fields

        private const int TIME_SHIFT_FRAMES = 16;

        /// <summary>
        /// Resolved lazily; its Value.LocalTime gives the current time when history mode is
        /// entered, when the history dialog opens, and as the first time shown by a new legend.
        /// </summary>
        private readonly ILazy<IDateTimeEditService> m_dateTimeEditService;
        /// <summary>
        /// Computes the timer sampling interval and the whole pixels to scroll per tick from
        /// TimeRange and the indicator width.
        /// </summary>
        private readonly TrendViewerHelper m_trendViewerHelper;
        /// <summary>
        /// ListChanged is hooked in the constructor, so each curve added here gets this viewer as
        /// its TrendViewer.
        /// </summary>
        private readonly Common.Collections.CurveList m_curves = new Common.Collections.CurveList();
        /// <summary>
        /// Live time range; the TimeRange getter returns TimeRangeForDataRetrieval instead while
        /// history mode is on and that range is non-zero.
        /// </summary>
        private TimeSpan m_timeRange;
        /// <summary>
        /// Read and written only through TimeRangeForDataRetrieval, which holds m_lockObject; zero
        /// ticks means no history range is set.
        /// </summary>
        private TimeSpan m_timeRangeForDataRetrieval;
        /// <summary>
        /// Subtracted from the history reference time to get the end of the history window; in live
        /// mode it is only stored.
        /// </summary>
        private TimeSpan m_timeOffset;
        /// <summary>
        /// Filled on first use by the TimerService property.
        /// </summary>
        private ITimerService m_trendTimer;

        /// <summary>
        /// TextElement ValueScaleMaximum
        /// </summary>
        private double m_valueScaleMaximum;

        /// <summary>
        /// TextElement ValueScaleMinimum
        /// </summary>
        private double m_valueScaleMinimum;

        /// <summary>
        /// TextElement TimeScaleMaximum
        /// </summary>
        private double m_timeScaleMaximum;

        /// <summary>
        /// TextElement TimeScaleMinimum
        /// </summary>
        private double m_timeScaleMinimum;

        /// <summary>
        /// TextElement TimeScaleMajorTickCount
        /// </summary>
        private int m_timeScaleMajorTickCount;

        /// <summary>
        /// TextElement ValueScaleMajorTickCount
        /// </summary>
        private int m_valueScaleMajorTickCount;

        /// <summary>
        /// TextElement ValueScaleMinorTickCount
        /// </summary>
        private int m_valueScaleMinorTickCount;

        /// <summary>
        /// Time scale margin for texts
        /// </summary>
        private ThicknessCF m_timeTextScaleMargin;

        /// <summary>
        /// Value scale margin for texts
        /// </summary>
        private ThicknessCF m_valueTextScaleMargin;

        /// <summary>
        /// Margin for the second column of value texts, which is drawn left-aligned at Left +
        /// margin.Left.
        /// </summary>
        private ThicknessCF m_valueTextScaleMaxMargin;

        /// <summary>
        /// Value scale margin for value scale
        /// </summary>
        private ThicknessCF m_valueMajorScaleMargin;

        /// <summary>
        /// Major-tick margin for the second, left-aligned value scale.
        /// </summary>
        private ThicknessCF m_valueMajorScaleMaxMargin;

        /// <summary>
        /// Value scale margin for value scale
        /// </summary>
        private ThicknessCF m_valueMinorScaleMargin;

        /// <summary>
        /// Minor-tick margin for the second, left-aligned value scale.
        /// </summary>
        private ThicknessCF m_valueMinorScaleMaxMargin;

        /// <summary>
        /// The _grid pen.
        /// </summary>
        private Pen m_gridPen;

        /// <summary>
        /// The _line cursor pen.
        /// </summary>
        private Pen m_lineCursorPen;

        /// <summary>
        /// Indicates an initialized TrendViewerCF.
        /// </summary>
        private bool m_initialized;

        /// <summary>
        /// The _trend viewer legend.
        /// </summary>
        private TrendViewerLegend m_trendViewerLegend;

        /// <summary>
        /// Filled on first use by ScreenManager; used only to offset explicit legend coordinates.
        /// </summary>
        private IScreenManager m_screenManager;

        /// <summary>
        /// The _work area graphics.
        /// </summary>
        private Graphics m_workAreaGraphics;

        /// <summary>
        /// The _work area bitmap.
        /// </summary>
        private Bitmap m_workAreaBitmap;

        /// <summary>
        /// An empty rectangle means "not computed yet". The IndicatorArea getter then computes it
        /// together with m_tickCountToShift and m_pointCountToShift.
        /// </summary>
        private Rectangle m_indicatorArea;

        /// <summary>
        /// Pixel distance between vertical grid lines: indicator width divided by (time major ticks
        /// - 1), or 0 when there are fewer than two ticks.
        /// </summary>
        private int m_pointCountToShift;
        /// <summary>
        /// Pixel distance, as a double, between horizontal grid lines in the work area.
        /// </summary>
        private double m_tickCountToShift;
        /// <summary>
        /// Pixels scrolled since the last vertical grid line was drawn at the right edge;
        /// DrawNewSamples uses it to add a grid line after each m_pointCountToShift pixels, and
        /// reloads reset it to 0.
        /// </summary>
        private int m_curvePointOffset;
        private bool m_gridVisible = true;
        /// <summary>
        /// Created once from Background.StartColor; later background changes do not reach an
        /// existing brush.
        /// </summary>
        private SolidBrush m_backgroundBrush;
        private BrushCF m_gridLineColor;
        /// <summary>
        /// Lets DrawIndicator open the legend exactly once, on the first indicator paint, when the
        /// legend settings say it is visible.
        /// </summary>
        private bool m_isFirstDraw;
        /// <summary>
        /// Set only when a left press was handled by HandleMouseDown, so mouse moves drag the hair
        /// needle only after such a press.
        /// </summary>
        private bool m_isMouseDown;
        /// <summary>
        /// Reference "now" for history mode; the history window ends at this time minus TimeOffset.
        /// ShowHistoryOffsetMode reads .Value, so it must be set first.
        /// </summary>
        private DateTime? m_timeWhenHistSet = null;
        /// <summary>
        /// Set at the start of Dispose so a timer callback arriving afterwards returns without
        /// drawing.
        /// </summary>
        private bool m_isDisposing;
        /// <summary>
        /// Fractional pixels that the helper carries from one tick to the next through a ref
        /// argument, so scrolling does not drift.
        /// </summary>
        private double m_pixelsToShiftRemainder;
        /// <summary>
        /// Null while not registered with the timer. Otherwise it holds the exact interval used for
        /// registration, so Unregister passes the same value even if TimeRange or the width has
        /// changed since.
        /// </summary>
        private int? m_updateInterval;

        private DateTime? TimeWhenHistSet
        {
            get { return m_timeWhenHistSet; }
            set { m_timeWhenHistSet = value; }
        }

        #endregion

        /// <summary>
        /// Resolves the date-time service lazily from the service container.
        /// </summary>
        public TrendViewerCF()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
            
        }

        /// <summary>
        /// Guards m_timeRangeForDataRetrieval.
        /// </summary>
        private readonly object m_lockObject = new object();

        /// <summary>
        /// TrendViewerLogic must exist before TimeRange is assigned, because the TimeRange setter
        /// reads TrendViewerLogic.IsHistoryMode. Because m_initialized is still false, that
        /// assignment only stores the value and does not load data.
        /// </summary>
        public TrendViewerCF(ILazy<IDateTimeEditService> dateTimeEditService)
        {
            m_dateTimeEditService = dateTimeEditService;
            m_trendViewerHelper = new TrendViewerHelper();
            this.TrendViewerLogic = new TrendViewerLogic(this);
            TimeRange = TrendViewerLogic.DefaultTimeRange;
            // Zero ticks means no history range is set, which IsHistoryTimeRangeSet checks.
            TimeRangeForDataRetrieval = new TimeSpan(0);
            TimeOffset = TrendViewerLogic.DefaultTimeOffset;
            m_timeScaleMajorTickCount = 3;
            // No timer registration yet; RegisterTrendOnTimer fills this.
            m_updateInterval = null;
            m_curves.ListChanged += OnCurveListChanged;
            m_workAreaBitmap = null;
            m_gridVisible = true;
            m_isFirstDraw = true;

            this.FontFamily = "Arial";
        }

        /// <summary>
        /// The setter only stores and notifies; the bitmap shows the change the next time grid
        /// lines are drawn, for example by ClearWorkAreaBitmap or DrawNewSamples.
        /// </summary>
        [PeldevioDefaultValue(true)]
        public bool GridVisible
        {
            get { return m_gridVisible; }

            set
            {
                m_gridVisible = value;
                FirePropertyChanged("GridVisible");
            }
        }

        /// <summary>
        /// Defaults to the foreground start color. GridPen is built from this value on first use
        /// and then kept.
        /// </summary>
        public BrushCF GridLineColor
        {
            get
            {
                if (m_gridLineColor == null)
                {
                    m_gridLineColor = new BrushCF(Foreground.StartColor);
                }

                return m_gridLineColor;
            }
            set
            {
                m_gridLineColor = value;
            }
        }

        public bool IsDisposing
        {
            get { return m_isDisposing; }
        }

        /// <summary>
        /// Gets the TrendViewerLegendSettings.
        /// </summary>
        /// <value>
        /// The TrendViewerLegendSettings.
        /// </value>
        public ITrendViewerLegendSettings TrendViewerLegendSettings
        {
            get { return TrendViewerLogic.TrendViewerLegendSettings; }
        }

        /// <summary>
        /// Gets a value indicating whether this TrendViewerCF is initialized.
        /// </summary>
        /// <value>
        /// <c>true</c> if initialized; otherwise, <c>false</c>.
        /// </value>
        public bool Initialized
        {
            get { return m_initialized; }
        }

        /// <summary>
        /// Set to null in Dispose, which OnTimerElapsed checks before using it.
        /// </summary>
        public TrendViewerLogic TrendViewerLogic { get; private set; }

        #region IHistorySupport Members

        public TimeSpan TimeRange
        {
            // In history mode with a non-zero retrieval range, the history span is returned, so
            // the timer interval, tick texts and history window all use that span.
            get
            {
                if (IsHistoryTimeRangeSet())
                {
                    return TimeRangeForDataRetrieval;
                }

                return m_timeRange;
            }
            set
            {
                // Zero or negative spans are ignored without notice; for example, TimeSpan.Zero
                // leaves the current range unchanged.
                if (value.TotalSeconds <= 0)
                {
                    // time range must not be <= 0
                    return;
                }

                if (TrendViewerLogic.IsHistoryMode)
                {
                    // The timer is re-registered around the change because UpdateInterval, which
                    // sets the registration interval, depends on TimeRange.
                    if (m_timeRange != value)
                    {
                        UnregisterTrendOnTimer();
                        m_timeRange = value;
                        RegisterTrendOnTimer();
                    }

                    // If the history span already equals the value, nothing is reloaded, and the
                    // hair-needle time is also left as it was.
                    if (TimeRangeForDataRetrieval == value)
                    {
                        return;
                    }

                    TimeRangeForDataRetrieval = value;

                    // Reloads the history window with the new span, then refreshes the data cache
                    // using the live range.
                    ShowHistoryOffsetMode();
                    TrendViewerLogic.UpdateCacheForTrendViewers(m_timeRange, FullName, (int)CanvasWidth);
                }
                else
                {
                    // In live mode an unchanged value returns before touching the timer.
                    if (m_timeRange == value)
                    {
                        return;
                    }

                    // Unregisters first, so the old registration is removed with its stored
                    // interval before the new range changes the interval.
                    UnregisterTrendOnTimer();
                    m_timeRange = value;

                    // Before initialization only the value is stored, and the timer stays
                    // unregistered; InitializeTrend later updates the cache, loads data and
                    // registers with this range.
                    if (!m_initialized)
                    {
                        return;
                    }

                    // Order: refresh the cache for the new range, reload the curves, recompute the
                    // time scale, then register the timer with the interval derived from the new
                    // range.
                    TrendViewerLogic.UpdateCacheForTrendViewers(m_timeRange, FullName, (int)CanvasWidth);
                    UpdateCurvesWithLatestData();
                    TrendViewerLogic.UpdateTimeScale();
                    RegisterTrendOnTimer();
                }

                SetHairNeedleTimePos();
            }
        }

        public TimeSpan TimeOffset
        {
            get
            {
                return m_timeOffset;
            }

            // In live mode the offset is only stored; it is used when history mode is entered or
            // the dialog is shown.
            set
            {
                if (m_timeOffset == value)
                {
                    return;
                }

                m_timeOffset = value;
                if (!TrendViewerLogic.IsHistoryMode)
                {
                    return;
                }

                // In history mode a new offset moves the window at once: the curves are reloaded
                // for the shifted window and the legend time is updated.
                ShowHistoryOffsetMode();
                SetHairNeedleTimePos();
            }
        }

        #endregion

        #region ITrendViewerCF Members

        /// <summary>
        /// Gets or sets the value scale maximum.
        /// </summary>
        /// <value>The maximum of value scale.</value>
        public double ValueScaleMaximum
        {
            get
            {
                return m_valueScaleMaximum;
            }

            // The new maximum is pushed to every curve even before initialization. Redrawing and
            // the change notification happen only after initialization.
            set
            {
                if (m_valueScaleMaximum == value)
                {
                    return;
                }

                m_valueScaleMaximum = value;
                SetMaximumOfCurves();

                if (!m_initialized)
                {
                    return;
                }

                UpdateCurvesWithLatestData();
                FirePropertyChanged("ValueScaleMaximum");
            }
        }

        /// <summary>
        /// Gets or sets the value scale minimum.
        /// </summary>
        /// <value>The minimum of value scale.</value>
        public double ValueScaleMinimum
        {
            get
            {
                return m_valueScaleMinimum;
            }

            // Same as ValueScaleMaximum: every curve gets the value at once, while the reload and
            // notification wait for initialization.
            set
            {
                if (m_valueScaleMinimum == value)
                {
                    return;
                }

                m_valueScaleMinimum = value;
                SetMinimumOfCurves();

                if (!m_initialized)
                {
                    return;
                }

                UpdateCurvesWithLatestData();
                FirePropertyChanged("ValueScaleMinimum");
            }
        }

        /// <summary>
        /// Gets or sets the time scale maximum.
        /// </summary>
        /// <value>The maximum of time scale.</value>
        public double TimeScaleMaximum
        {
            // Holds a double that TrendViewerLogic.DoubleToDateTime converts when the time texts
            // and the hair-needle time are computed.
            get
            {
                return m_timeScaleMaximum;
            }

            set
            {
                if (m_timeScaleMaximum != value)
                {
                    m_timeScaleMaximum = value;
                    FirePropertyChanged("TimeScaleMaximum");
                }
            }
        }

        /// <summary>
        /// Gets or sets the time scale minimum.
        /// </summary>
        /// <value>The minimum of time scale.</value>
        public double TimeScaleMinimum
        {
            get
            {
                return m_timeScaleMinimum;
            }

            set
            {
                if (m_timeScaleMinimum != value)
                {
                    m_timeScaleMinimum = value;
                    FirePropertyChanged("TimeScaleMinimum");
                }
            }
        }

        /// <summary>
        /// Gets or sets the time scale's major tick count.
        /// </summary>
        /// <value>The time scale's major tick count.</value>
        [PeldevioDefaultValue(3)]
        public int TimeScaleMajorTickCount
        {
            get
            {
                return m_timeScaleMajorTickCount;
            }
            // Not clamped. DrawTimeScaleTicks uses at least 2 ticks, and the vertical grid spacing
            // takes this value only when IndicatorArea is computed.
            set
            {
                m_timeScaleMajorTickCount = value;
                FirePropertyChanged("TimeScaleMajorTickCount");
            }
        }

        public int ValueScaleMajorTickCount
        {
            get
            {
                return m_valueScaleMajorTickCount;
            }
            // Clamped to at least 2 because the text and tick drawing divide by (count - 1);
            // setting 0 or 1 gives 2, one interval between minimum and maximum. Invalidate
            // repaints the scales; the horizontal grid spacing in the bitmap is computed only when
            // IndicatorArea is computed.
            set
            {
                m_valueScaleMajorTickCount = value;
                if (m_valueScaleMajorTickCount < 2)
                {
                    m_valueScaleMajorTickCount = 2;
                }
                FirePropertyChanged("ValueScaleMajorTickCount");
                Invalidate();
            }
        }

        public int ValueScaleMinorTickCount
        {
            get
            {
                return m_valueScaleMinorTickCount;
            }
            // Minor ticks between two neighbouring major ticks; DrawValueScale divides the major
            // distance by (count + 1), so 0 draws no minor ticks.
            set
            {
                m_valueScaleMinorTickCount = value;
                FirePropertyChanged("ValueScaleMinorTickCount");
                Invalidate();
            }
        }

        /// <summary>
        /// All margin properties below position one scale element relative to the control bounds.
        /// The value drawing methods skip an element whose margin IsNaN or leaves no positive width
        /// or height.
        /// </summary>
        public ThicknessCF TimeTextScaleMargin
        {
            get { return m_timeTextScaleMargin; }
            set
            {
                m_timeTextScaleMargin = value;
                FirePropertyChanged("TimeTextScaleMargin");
            }
        }

        public ThicknessCF ValueTextScaleMargin
        {
            get { return m_valueTextScaleMargin; }
            set
            {
                m_valueTextScaleMargin = value;
                FirePropertyChanged("ValueTextScaleMargin");
            }
        }

        public ThicknessCF ValueTextScaleMaxMargin
        {
            get
            {
                return m_valueTextScaleMaxMargin;
            }
            set
            {
                m_valueTextScaleMaxMargin = value;
                FirePropertyChanged("ValueTextScaleMaxMargin");
            }
        }

        public ThicknessCF ValueMajorScaleMargin
        {
            get { return m_valueMajorScaleMargin; }
            set
            {
                m_valueMajorScaleMargin = value;
                FirePropertyChanged("ValueMajorScaleMargin");
            }
        }

        public ThicknessCF ValueMajorScaleMaxMargin
        {
            get
            {
                return m_valueMajorScaleMaxMargin;
            }
            set
            {
                m_valueMajorScaleMaxMargin = value;
                FirePropertyChanged("ValueMajorScaleMaxMargin");
            }
        }

        public ThicknessCF ValueMinorScaleMargin
        {
            get { return m_valueMinorScaleMargin; }
            set
            {
                m_valueMinorScaleMargin = value;
                FirePropertyChanged("ValueMinorScaleMargin");
            }
        }

        public ThicknessCF ValueMinorScaleMaxMargin
        {
            get
            {
                return m_valueMinorScaleMaxMargin;
            }
            set
            {
                m_valueMinorScaleMaxMargin = value;
                FirePropertyChanged("ValueMinorScaleMaxMargin");
            }
        }

        /// <summary>
        /// Serialized as content, so the designer saves the curves themselves rather than a
        /// reference to the list.
        /// </summary>
        [PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility.Content)]
        public CurveList Curves
        {
            get { return m_curves; }
        }

        [PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility.Hidden)]
        public Graphics WorkAreaGraphics
        {
            // WorkAreaBitmap's getter creates the Graphics over the cached bitmap. If that has not
            // happened, this getter returns null while IndicatorArea is empty.
            get
            {
                if (m_workAreaGraphics == null)
                {
                    if (IndicatorArea.IsEmpty)
                    {
                        return null;
                    }

                    m_workAreaGraphics = Graphics.FromImage(new Bitmap(IndicatorArea.Width, IndicatorArea.Height));
                }

                return m_workAreaGraphics;
            }
        }

        [PeldevioDesignerSerializationVisibilityAttribute(PeldevioDesignerSerializationVisibility.Hidden)]
        public Bitmap WorkAreaBitmap
        {
            get
            {
                // On first use the bitmap is sized to the indicator area, a Graphics is created
                // over it, and it is cleared to the background and grid.
                if (m_workAreaBitmap == null)
                {
                    m_workAreaBitmap = new Bitmap(IndicatorArea.Width, IndicatorArea.Height);
                    m_workAreaGraphics = Graphics.FromImage(m_workAreaBitmap);
                    ClearWorkAreaBitmap();
                }

                return m_workAreaBitmap;
            }

            set
            {
                m_workAreaBitmap = value;
            }
        }

        protected virtual double CanvasWidth
        {
            // For example, Width 300 with margins Left 40 and Right 20 gives 240. This value is
            // cast to int for the cache update.
            get { return Width - (IndicatorMargin.Right + IndicatorMargin.Left); }
        }

        protected virtual double CanvasHeight
        {
            get { return Height - (IndicatorMargin.Top + IndicatorMargin.Bottom); }
        }

        protected virtual int UpdateInterval
        {
            // Read only when RegisterTrendOnTimer stores a new m_updateInterval; later changes to
            // the range or width need a re-registration to take effect.
            get
            {
                return m_trendViewerHelper.GetSamplingInterval(TimeRange, IndicatorArea.Width);
            }
        }

        #endregion

        #region Private and protected Properties

        private IScreenManager ScreenManager
        {
            get
            {
                if (m_screenManager == null)
                {
                    m_screenManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IScreenManager>();
                }
                return m_screenManager;
            }
        }

        private Rectangle ContentRectangle
        {
            // Strip above the indicator, as wide as the indicator, running from the control top
            // down to the indicator top; for example, Top 10 and indicator Top 40 give height 30.
            // A press must land here to start a hair-needle drag.
            get { return new Rectangle(IndicatorArea.Left, Top, IndicatorArea.Width, IndicatorArea.Top - Top); }
        }

        private SolidBrush BackgroundBrush
        {
            get
            {
                if (m_backgroundBrush == null)
                {
                    m_backgroundBrush = new SolidBrush(Background.StartColor);
                }

                return m_backgroundBrush;
            }
        }

        private Pen GridPen
        {
            get
            {
                if (this.m_gridPen == null)
                {
                    m_gridPen = new Pen(GridLineColor.StartColor);
                }

                return m_gridPen;
            }
        }

        /// <summary>
        /// Fixed RGB color for the hair needle and its head.
        /// </summary>
        private Pen LineCursorPen
        {
            get
            {
                if (this.m_lineCursorPen == null)
                {
                    this.m_lineCursorPen = new Pen(System.Drawing.Color.FromArgb(255, 165, 0));
                }

                return this.m_lineCursorPen;
            }
        }

        /// <summary>
        /// The time range used for retrieving history data.
        /// </summary>
        private TimeSpan TimeRangeForDataRetrieval
        {
            get
            {
                // Monitor.Enter and Exit in try/finally, so the lock is released even if the body
                // throws.
                Monitor.Enter(m_lockObject);

                try
                {
                    return m_timeRangeForDataRetrieval;
                }
                finally
                {
                    Monitor.Exit(m_lockObject);
                }
            }
            set
            {
                Monitor.Enter(m_lockObject);

                try
                {
                    m_timeRangeForDataRetrieval = value;
                }
                finally
                {
                    Monitor.Exit(m_lockObject);
                }
            }
        }

        private Rectangle IndicatorArea
        {
            get
            {
                // Computed only while the cached rectangle is empty. X and Y round each margin,
                // while width and height truncate the margin sums. For example, Left 0, Width 300
                // and margins 40.6 and 20.3 give X 41 and width 300 - 60 = 240.
                if (this.m_indicatorArea.IsEmpty)
                {
                    int indicatorX;
                    int indicatorY;
                    int indicatorWidth;
                    int indicatorHeight;

                    indicatorX = this.Left + (int)Math.Round(this.IndicatorMargin.Left, 0);
                    indicatorY = this.Top + (int)Math.Round(this.IndicatorMargin.Top, 0);
                    indicatorWidth = this.Width - (int)(this.IndicatorMargin.Right + this.IndicatorMargin.Left);
                    indicatorHeight = this.Height - (int)(this.IndicatorMargin.Top + this.IndicatorMargin.Bottom);

                    this.m_indicatorArea = new Rectangle(indicatorX, indicatorY, indicatorWidth, indicatorHeight);

                    // Horizontal grid spacing. For example, Height 200, margins 30 and 20 and 5
                    // value major ticks give 150 / 4 = 37.5 px. The integer vertical spacing uses
                    // time major ticks: width 240 with 3 ticks gives 120 px.
                    this.m_tickCountToShift = (this.Height - (this.IndicatorMargin.Top + this.IndicatorMargin.Bottom)) / (this.m_valueScaleMajorTickCount - 1);
                    int subs = this.m_timeScaleMajorTickCount - 1;
                    this.m_pointCountToShift = subs <= 0 ? 0 : (indicatorWidth / subs);
                    // A freshly computed layout restarts the vertical grid line tracking at the
                    // right edge.
                    m_curvePointOffset = 0;
                }

                return this.m_indicatorArea;
            }
        }

        private ITimerService TimerService
        {
            get
            {
                if (m_trendTimer == null)
                {
                    m_trendTimer = Core.Api.Service.ServiceContainerCF.GetServiceSafe<ITimerService>();
                }

                return m_trendTimer;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Stops timer updates while the control is inactive.
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
          
            this.UnregisterTrendOnTimer();
        }

        /// <summary>
        /// Reloads the latest data before re-registering the timer. The reload does nothing before
        /// initialization.
        /// </summary>
        public override void OnActivated()
        {
            base.OnActivated();
            this.UpdateCurvesWithLatestData();
            this.RegisterTrendOnTimer();
        }

        /// <summary>
        /// Only enabled controls and the left button are handled. The owner form captures the mouse
        /// so the drag keeps receiving moves outside the control.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }

            if (e.Button != MouseButtons.Left)
                return;

            OwnerForm.Capture = true;
            if (HandleMouseDown(e))
            {
                m_isMouseDown = true;
            }

            base.OnMouseDown(e);

        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }

            if (m_isMouseDown)
            {
                HandleMouseMove(e);
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Ends any hair-needle drag and releases the mouse capture taken in OnMouseDown.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }

            base.OnMouseUp(e);

            m_isMouseDown = false;
            OwnerForm.Capture = false;

        }

        /// <summary>
        /// Shows the legend.
        /// </summary>
        public void ShowLegend(int xPos, int yPos)
        {
            CreateTrendLegend(xPos, yPos);
        }

        /// <summary>
        /// Int32.MinValue for both coordinates tells CreateTrendLegend not to offset the position
        /// by the main screen location.
        /// </summary>
        public void ShowLegend()
        {
            CreateTrendLegend(Int32.MinValue, Int32.MinValue);
        }

        /// <summary>
        /// The mode string is compared with the TrendAddress constants. TREND_HISTORYOFFSET toggles
        /// between live and history, and any other value, including null, opens the history dialog.
        /// </summary>
        public void ShowHistory(string trendHistoryMode)
        {
            if (trendHistoryMode == TrendAddress.TREND_HISTORY)
            {
                EnterHistoryMode();
            }
            else if (trendHistoryMode == TrendAddress.TREND_LIVE)
            {
                ShowHistoryLive();
            }
            else if (trendHistoryMode == TrendAddress.TREND_HISTORYOFFSET)
            {
                ChangeUpdateState();
            }
            else
            {
                ShowHistoryDialog();
            }
        }

        /// <summary>
        /// Draws the trend background.
        /// </summary>
        /// <param name="g">The graphics object used for painting.</param>
        public override void DrawBackground(OffscreenGraphics g)
        {
            // The first paint initializes the trend: it loads data, registers the timer and
            // prepares the work area.
            if (!m_initialized)
            {
                InitializeTrend();
            }

            Rectangle region = new Rectangle(
                (int)g.CurrentGraphics.ClipBounds.X,
                (int)g.CurrentGraphics.ClipBounds.Y,
                (int)g.CurrentGraphics.ClipBounds.Width,
                (int)g.CurrentGraphics.ClipBounds.Height);

            Rectangle rect = new Rectangle(this.Left, this.Top, this.Width, this.Height);

            const int CURVE_CORNER_HEIGHT = 17;

            // Nothing is drawn when the clip region misses the control, or lies entirely inside
            // the indicator area, which DrawIndicator paints.
            if (!rect.IntersectsWith(region))
            {
                return;
            }

            if (region.Left >= this.IndicatorArea.Left &&
                region.Top >= this.IndicatorArea.Top &&
                region.Right <= this.IndicatorArea.Right &&
                region.Bottom <= this.IndicatorArea.Bottom)
            {
                return;
            }

            // Keeps each curve's bounds equal to the indicator rectangle before painting.
            UpdateCurveBounds();

            DrawTransparentCorners(g, CURVE_CORNER_HEIGHT, region);

            // The frame is painted as bands: the top strip between the corners, the rest of the
            // top margin, the left and right margins beside the indicator, the bottom margin, and
            // the bottom strip. For example, Height 220, top margin 40 and indicator height 150
            // give bands 0-17, 17-40, 40-190, 190-203 and 203-220.
            int positionY = 0;
            int height = CURVE_CORNER_HEIGHT;

            //Top between the rounded corners
            DrawBackgroundInRenderableControl(g, region, false, CURVE_CORNER_HEIGHT, positionY, rect.Left + CURVE_CORNER_HEIGHT, positionY + rect.Top, rect.Width - (CURVE_CORNER_HEIGHT << 1), height);

            //Up
            positionY += height;
            height = (int)Math.Round(this.IndicatorMargin.Top, 0) - CURVE_CORNER_HEIGHT;
            DrawBackgroundInRenderableControl(g, region, false, 0, positionY, Left, positionY + rect.Top, rect.Width, height);

            //Left
            positionY += height;
            height = this.IndicatorArea.Height;
            int leftWidth = (int)Math.Round(this.IndicatorMargin.Left, 0);
            DrawBackgroundInRenderableControl(g, region, false, 0, positionY, rect.Left, positionY + rect.Top, leftWidth, height);

            //Right
            int rightWidth = (int)Math.Round(this.IndicatorMargin.Right, 0);
            DrawBackgroundInRenderableControl(g, region, false, this.Width - rightWidth, positionY, rect.Right - rightWidth, positionY + rect.Top, rightWidth, height);

            //Bottom
            positionY += height;
            height = rect.Height - positionY - CURVE_CORNER_HEIGHT;
            DrawBackgroundInRenderableControl(g, region, false, 0, positionY, rect.Left, positionY + rect.Top, this.Rectangle.Width, height);

            //Bottom between the rounded corners
            DrawBackgroundInRenderableControl(g, region, false, CURVE_CORNER_HEIGHT, this.Rectangle.Height - CURVE_CORNER_HEIGHT, rect.Left + CURVE_CORNER_HEIGHT, rect.Bottom - CURVE_CORNER_HEIGHT, rect.Width - (CURVE_CORNER_HEIGHT << 1), CURVE_CORNER_HEIGHT);
        }

        #endregion

        /// <summary>
        /// Draws the indicator.
        /// </summary>
        /// <param name="g">The g.</param>
        protected override void DrawIndicator(OffscreenGraphics g)
        {
            Rectangle indicator = this.IndicatorArea;

            //do not draw on invalid area
            if (indicator.Width < 25 || indicator.Height < 25)
            {
                return;
            }

            // The prepared bitmap is copied first, so the scale texts and hair needle are painted
            // over it.
            g.DrawImage(this.WorkAreaBitmap, this.IndicatorArea);
            this.DrawTimeTextScale(g);
            this.DrawValueScaleWithText(g);
            this.DrawValueTimeScaleHairNeedle(g);

            // The legend opens only on the first indicator paint, and only if the settings say it
            // is visible.
            if (!m_isFirstDraw)
            {
                return;
            }

            m_isFirstDraw = false;

            if (TrendViewerLegendSettings.LegendVisible)
            {
                CreateTrendLegend(Int32.MinValue, Int32.MinValue);
            }
        }

        /// <summary>
        /// Draws the value scale with texts
        /// </summary>
        /// <param name="g">The g.</param>
        protected void DrawValueScaleWithText(OffscreenGraphics g)
        {
            if (!ScaleVisible)
            {
                return;
            }

            // The first column of texts and ticks is right-aligned using the plain margins. The
            // second is left-aligned using the Max margins.
            DrawValueTextScale(g, ValueTextScaleMargin, true);

            DrawValueTextScale(g, ValueTextScaleMaxMargin, false);

            DrawValueScale(g, ValueMajorScaleMargin, ValueMinorScaleMargin, true);

            DrawValueScale(g, ValueMajorScaleMaxMargin, ValueMinorScaleMaxMargin, false);
        }

        /// <summary>
        /// Draws the time text scale.
        /// </summary>
        /// <param name="offscreenGraphics">The offscreen graphics.</param>
        protected virtual void DrawTimeTextScale(OffscreenGraphics offscreenGraphics)
        {
            if (!ScaleVisible)
            {
                return;
            }

            double leftStart;
            double locationY;
            double workingWidth;
            // The minimum time label is always drawn when the scale is visible. History mode adds
            // only the maximum label and the state text, while live mode adds evenly spaced tick
            // labels.
            DateTime minDateTime = this.DrawTimeScaleMinimum(offscreenGraphics, this.TimeTextScaleMargin, out leftStart, out locationY, out workingWidth);

            if (TrendViewerLogic.IsHistoryMode)
            {
                this.DrawTimeScaleMaximum(offscreenGraphics, locationY);
                return;
            }

            this.DrawTimeScaleTicks(offscreenGraphics, minDateTime, leftStart, locationY, workingWidth);
        }

        protected virtual string GetTimeText(DateTime dateTime)
        {
            // History labels show the date and the long time on two lines; live labels show the
            // long time only.
            if (TrendViewerLogic.IsHistoryMode)
            {
                return string.Format("{0}\r\n{1}", dateTime.ToShortDateString(), dateTime.ToLongTimeString());    
            }

            return dateTime.ToLongTimeString();
        }

        /// <summary>
        /// Draws the value text scale.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="margin"></param>
        /// <param name="rightAlignment"></param>
        protected void DrawValueTextScale(OffscreenGraphics g, ThicknessCF margin, bool rightAlignment)
        {
            if (margin.IsNaN)
            {
                return;
            }

            if (this.Width - (margin.Left + margin.Right) <= 0)
            {
                return;
            }

            double heigth = this.Height - (margin.Bottom + margin.Top);

            if (heigth <= 0)
            {
                return;
            }

            // Right-aligned texts end at the right margin, and each text's width is measured to
            // place it. Left-aligned texts start at a fixed x.
            double realRight = rightAlignment ? this.Left + (this.Width - margin.Right) : this.Left + margin.Left;
            double realBottom = this.Top + (this.Height - margin.Bottom);

            double value = ValueScaleMinimum;
            string text = value.ToString("F1");
            System.Drawing.SizeF strSize = TextMeasurementHelper.MeasureString(text, Font);
            float halfHeight = strSize.Height / 2f;
            double locationX = realRight;
            if (rightAlignment)
            {
                locationX = locationX - strSize.Width;
            }
            g.DrawString(text, Font, ForegroundBrush, (float)locationX, (float)(realBottom - halfHeight));

            // Labels run from ValueScaleMinimum at the bottom to ValueScaleMaximum at the top. For
            // example, min 0, max 100, 5 ticks and height 200 give 0.0, 25.0, 50.0, 75.0 and 100.0
            // every 50 px. Each label is centered vertically on its tick using the first label's
            // half height.
            double distance = heigth / (ValueScaleMajorTickCount - 1);
            double valueStep = (ValueScaleMaximum - ValueScaleMinimum) / (ValueScaleMajorTickCount - 1);
            double locationY = realBottom;

            for (int i = 1; i < ValueScaleMajorTickCount; i++)
            {
                locationY -= distance;
                value += valueStep;
                text = value.ToString("F1");
                strSize = TextMeasurementHelper.MeasureString(text, Font);
                if (rightAlignment)
                {
                    locationX = realRight - strSize.Width;
                }
                g.DrawString(text, Font, ForegroundBrush, (float)locationX, (float)(locationY - halfHeight));
            }
        }

        /// <summary>
        /// Draws the value scale.
        /// </summary>
        /// <param name="g">The graphics object used for drawing.</param>
        /// <param name="majorMargin">The margin for the elements of the scale with the major unit.</param>
        /// <param name="minorMargin">The margin for the elements of the scale with the minor unit.</param>
        protected void DrawValueScale(OffscreenGraphics g,
                                      ThicknessCF majorMargin,
                                      ThicknessCF minorMargin,
                                      bool rightAlignment)
        {
            if (majorMargin.IsNaN || minorMargin.IsNaN)
            {
                return;
            }

            // Every tick is a filled rectangle 1 px high.
            int heightValueScale = 1;
            double widthValueScale = this.Width - (majorMargin.Left + majorMargin.Right);

            if (widthValueScale <= 0)
            {
                return;
            }

            double valueHeigth = this.Height - (majorMargin.Bottom + majorMargin.Top);
            if (valueHeigth <= 0) return;

            double valueWidth = this.Width - (minorMargin.Left + minorMargin.Right);
            if (valueWidth <= 0) return;

            double hightHairNeedle = this.Height - (minorMargin.Bottom + minorMargin.Top);
            if (hightHairNeedle <= 0) return;

            double realRight;

            // For left alignment, Convert.ToInt16 rounds the left edge to the nearest whole pixel.
            // For right alignment, the tick starts at the right edge minus its width, as set
            // below.
            realRight =
                rightAlignment ? this.Left + (this.Width - majorMargin.Right) : Convert.ToInt16(this.Left + majorMargin.Left);
            double realRightOfMinorScale =
                rightAlignment
                    ? this.Left + (this.Width - minorMargin.Right)
                    : Convert.ToInt16(this.Left + minorMargin.Left);

            double realBottom = this.Top + (this.Height - majorMargin.Bottom);

            int locationX = (int)realRight;
            int locationXMin = (int)realRightOfMinorScale;

            if (rightAlignment)
            {
                locationX -= (int)widthValueScale;
                locationXMin -= (int)valueWidth;
            }

            // For example, height 200, 5 major ticks and 4 minor ticks give 50 px between majors
            // and 10 px between minors. The minors sit above each major except the top one.
            double distance = valueHeigth / (ValueScaleMajorTickCount - 1);
            double minorGroundSection = distance / (ValueScaleMinorTickCount + 1);
            double locationRealBottom = realBottom;

            for (int i = 0; i < ValueScaleMajorTickCount; i++)
            {
                g.FillRectangle(ScaleColorBrush, locationX, (int)locationRealBottom, (int)widthValueScale, heightValueScale);

                if (i < ValueScaleMajorTickCount - 1)
                {
                    double locationY = locationRealBottom;

                    for (int j = 0; j < ValueScaleMinorTickCount; j++)
                    {
                        locationY -= minorGroundSection;
                        g.FillRectangle(ScaleColorBrush, locationXMin, (int)locationY, (int)valueWidth, heightValueScale);
                    }
                }

                locationRealBottom -= distance;
            }
        }

        /// <summary>
        /// Ends the init.
        /// </summary>
        protected override void EndInit()
        {
            // The scale limits are pushed to the curves before base.EndInit runs.
            this.SetMinimumOfCurves();
            this.SetMaximumOfCurves();

            base.EndInit();

            // Curve visibility comes from the legend settings by index; if no visibility array
            // exists, every curve is shown.
            for (int i = 0; i < this.Curves.Count; i++)
            {
                if (this.TrendViewerLegendSettings.CurveVisibility == null)
                {
                    this.Curves[i].IsVisible = true;
                    continue;
                }
                this.Curves[i].IsVisible = this.TrendViewerLegendSettings.CurveVisibility[i];
            }
        }

        /// <summary>
        /// Before initialization this does nothing. Afterwards it reloads the history window in
        /// history mode, or the latest data in live mode.
        /// </summary>
        protected virtual void RecreateWorkArea()
        {
            if (!m_initialized)
            {
                return;
            }

            if (TrendViewerLogic.IsHistoryMode)
            {
                ShowHistoryOffsetMode();
            }
            else
            {
                UpdateCurvesWithLatestData();
            }
        }

        protected virtual void UpdateCurves()
        {
            if (!m_initialized)
            {
                return;
            }

            RecreateWorkArea();
        }

        /// <summary>
        /// Releases unmanaged and optionally managed code.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The flag is set first, so a timer callback that arrives during teardown returns.
                // The timer is then unregistered before TrendViewerLogic is disposed and set to
                // null.
                m_isDisposing = true;
                UnregisterTrendOnTimer();

                if (TrendViewerLogic != null)
                {
                    TrendViewerLogic.Dispose();
                    TrendViewerLogic = null;
                }

                // Passing true closes the legend window without changing the LegendVisible
                // setting.
                CloseTrendLegend(true);

                if (m_workAreaBitmap != null)
                {
                    m_workAreaBitmap.Dispose();
                }

                if (m_workAreaGraphics != null)
                {
                    m_workAreaGraphics.Dispose();
                }

                if (m_gridPen != null)
                {
                    m_gridPen.Dispose();
                    m_gridPen = null;
                }

                if (m_lineCursorPen != null)
                {
                    m_lineCursorPen.Dispose();
                    m_lineCursorPen = null;
                }

                if (m_backgroundBrush != null)
                {
                    m_backgroundBrush.Dispose();
                    m_backgroundBrush = null;
                }

                if (m_gridLineColor != null)
                {
                    m_gridLineColor.DisposeDisposable();
                    m_gridLineColor = null;
                }

                m_curves.DisposeDisposable();
            }

            base.Dispose(disposing);
        }

        protected virtual void InvalidateWorkArea()
        {
            // Invalidates the full control width, from the indicator top down through the bottom
            // indicator margin.
            InvalidateRect(new Rectangle(this.Left,
                this.IndicatorArea.Y,
                this.Width,
                this.IndicatorArea.Height + (int)IndicatorMargin.Bottom));
        }

        protected virtual void CloseTrendLegend(bool calledFromDispose)
        {
            // A user or script close also clears LegendVisible and repaints, which removes the
            // hair needle, because it is drawn only while the legend is visible.
            if (!calledFromDispose)
            {
                this.TrendViewerLegendSettings.LegendVisible = false;
                Invalidate();
            }

            if (this.m_trendViewerLegend == null)
            {
                return;
            }

            this.m_trendViewerLegend.Close();
            this.m_trendViewerLegend = null;
        }

        /// <summary>
        /// Nothing happens in design mode or when already registered, so repeated calls register
        /// once. The interval is captured at registration.
        /// </summary>
        protected virtual void RegisterTrendOnTimer()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (m_updateInterval.HasValue)
            {
                return;
            }

            m_updateInterval = UpdateInterval;
            TimerService.Register(m_updateInterval.Value, OnTimerElapsed);

        }

        /// <summary>
        /// Uses the stored interval so it matches the earlier Register call, then clears it so a
        /// later Register computes a fresh interval.
        /// </summary>
        protected virtual void UnregisterTrendOnTimer()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (!m_updateInterval.HasValue)
            {
                return;
            }

            TimerService.Unregister(m_updateInterval.Value, OnTimerElapsed);
            m_updateInterval = null;
        }

        /// <summary>
        /// Does nothing until the work-area Graphics exists. Otherwise it repaints the whole bitmap
        /// with the background and the full horizontal and vertical grid.
        /// </summary>
        protected void ClearWorkAreaBitmap()
        {
            if (m_workAreaGraphics == null)
            {
                return;
            }

            m_workAreaGraphics.FillRectangle(BackgroundBrush, 0, 0, IndicatorArea.Width, IndicatorArea.Height);
            DrawGridLines(0, IndicatorArea.Width);
            DrawVerticalGridLines();
        }

        private void OnTimerElapsed(int milliSeconds, bool elapsed)
        {
            if (m_isDisposing)
            {
                return;
            }

            // Live updates stop in history mode and while data is loading, so the bitmap is not
            // scrolled under a pending reload.
            if (this.TrendViewerLogic == null || TrendViewerLogic.IsHistoryMode || TrendViewerLogic.IsLoadingData)
            {
                return;
            }

            if (IndicatorArea.Width < 25 || IndicatorArea.Height < 25)
            {
                return;
            }

            // Order: invalidate the work area, fetch one new sample per curve, scroll the bitmap
            // and draw the new samples, then refresh the legend time.
            InvalidateWorkArea();
            TrendViewerLogic.UpdateCurvesWithOneSample();
            ShiftWorkArea();
            SetHairNeedleTimePos();
        }

        private void ShiftWorkArea()
        {
            if (Curves.Count == 0)
            {
                return;
            }

            // The helper returns whole pixels and keeps the fractional rest in
            // m_pixelsToShiftRemainder for the next tick.
            int pixelsToShift = m_trendViewerHelper.GetPixelsToShift(TimeRange, IndicatorArea.Width, ref m_pixelsToShiftRemainder);

            ShiftWorkAreaBitmap(pixelsToShift);
            DrawNewSamples(pixelsToShift);
        }

        /// <summary>
        /// Handles the mouse down event.
        /// </summary>
        /// <param name="e">The mouse event args.</param>
        /// <returns>True if was handled.</returns>
        private bool HandleMouseDown(MouseEventArgs e)
        {
            // A drag starts only while the legend is visible and the press lands in the strip
            // above the indicator, where the needle head is drawn.
            if (!TrendViewerLegendSettings.LegendVisible)
            {
                return false;
            }

            if (!ContentRectangle.Contains(e.X, e.Y))
            {
                return false;
            }

            return HandleMouseMove(e);
        }

        /// <summary>
        /// Handles the mouse move event.
        /// </summary>
        /// <param name="e"></param>
        private bool HandleMouseMove(MouseEventArgs e)
        {
            if (IsOutsideIndicatorArea(e))
            {
                return false;
            }

            Rectangle indicatorArea = IndicatorArea;
            // The needle position is stored as a distance from the indicator's right edge; for
            // example, Right 300 and X 250 give 50. It therefore stays at the same age as the
            // chart scrolls.
            int location = indicatorArea.Right - e.X;

            // An unchanged position returns false, so nothing is repainted.
            if (location == TrendViewerLegendSettings.HairNeedlePos)
            {
                return false;
            }

            TrendViewerLegendSettings.HairNeedlePos = location;
            Invalidate();
            SetHairNeedleTimePos();
            return true;
        }

        private void SetHairNeedleTimePos()
        {
            if (m_trendViewerLegend == null)
            {
                return;
            }

            // Linear interpolation from the right edge. For example, min 0, max 100, position 60
            // and width 240 give 100 - 100 * 60 / 240 = 75.
            var timeDouble = TimeScaleMaximum - (TimeScaleMaximum - TimeScaleMinimum) *
                                                               TrendViewerLegendSettings.HairNeedlePos / IndicatorArea.Width;
            m_trendViewerLegend.TimePos = TrendViewerLogic.DoubleToDateTime(timeDouble);
        }

        private bool IsOutsideIndicatorArea(MouseEventArgs e)
        {
            // Only the horizontal position is checked. A move exactly on the Left or Right edge
            // counts as inside.
            return e.X < IndicatorArea.Left || e.X > IndicatorArea.Right;
        }

        /// <summary>
        /// Shifts the work area bitmap to left.
        /// </summary>
        /// <param name="pixelOffset">The pixel offset.</param>
        private void ShiftWorkAreaBitmap(int pixelOffset)
        {
            Rectangle backgroundArea;

            // The bitmap is scrolled through a temporary bitmap, because the source and
            // destination columns overlap. For example, width 240 and offset 3 copy columns 3-239
            // to 0-236, then fill 237-239 with the background.
            Bitmap image = new Bitmap(IndicatorArea.Width, IndicatorArea.Height);

            try
            {
                Graphics imageGraphics = Graphics.FromImage(image);

                try
                {
                    Rectangle shiftArea = new Rectangle(pixelOffset, 0, this.WorkAreaBitmap.Width - pixelOffset, this.WorkAreaBitmap.Height);

                    imageGraphics.DrawImage(this.WorkAreaBitmap, 0, 0, shiftArea, GraphicsUnit.Pixel);
                    backgroundArea = new Rectangle(this.WorkAreaBitmap.Width - pixelOffset, 0, pixelOffset, this.WorkAreaBitmap.Height);

                    this.WorkAreaGraphics.DrawImage(image, 0, 0, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);

                    this.WorkAreaGraphics.FillRectangle(this.BackgroundBrush, backgroundArea);
                }
                finally
                {
                    if (imageGraphics != null)
                    {
                        imageGraphics.Dispose();
                    }
                }
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the horizontal grid lines between the given columns.
        /// </summary>
        /// <param name="fromX">The first column.</param>
        /// <param name="toX">The last column.</param>
        private void DrawGridLines(int fromX, int toX)
        {
            if (!m_gridVisible)
            {
                return;
            }

            double locationY = 0;

            // Draws count - 1 lines from the top at m_tickCountToShift spacing, plus a final line
            // on the bottom row. For example, spacing 37.5 gives y 0, 37, 75 and 112, and height
            // 150 adds 149.
            for (int i = 0; i < this.m_valueScaleMajorTickCount - 1; i++)
            {
                // A one-column range is drawn with SetPixel and skips rows beyond the bitmap
                // height. A wider range is drawn with DrawLine.
                if (fromX != toX)
                {
                    this.m_workAreaGraphics.DrawLine(this.GridPen, fromX, (int)locationY, toX, (int)locationY);
                }
                else
                {
                    if (locationY >= m_workAreaBitmap.Height)
                    {
                        continue;
                    }

                    // draw only for this part of the WorkAreaBitmap
                    this.m_workAreaBitmap.SetPixel(fromX, (int)locationY, GridPen.Color);
                }

                locationY += this.m_tickCountToShift;
            }

            if (fromX == toX)
            {
                this.m_workAreaBitmap.SetPixel(fromX, IndicatorArea.Height - 1, GridPen.Color);
                return;
            }

            this.m_workAreaGraphics.DrawLine(this.GridPen, fromX, IndicatorArea.Height - 1, toX, IndicatorArea.Height - 1);
        }

        /// <summary>
        /// Draws the vertical grid lines.
        /// </summary>
        private void DrawVerticalGridLines()
        {
            if (!m_gridVisible)
            {
                return;
            }

            int location = 0;

            // Lines at 0, spacing, 2×spacing and so on for count - 1 lines, plus the last column.
            // For example, width 240 and 3 ticks give columns 0, 120 and 239.
            for (int i = 1; i < this.m_timeScaleMajorTickCount; i++)
            {
                this.DrawGridLine(location);
                location += this.m_pointCountToShift;
            }

            if (this.m_timeScaleMajorTickCount > 1)
            {
                this.DrawGridLine(IndicatorArea.Width - 1);
            }
        }

        /// <summary>
        /// Draws the grid line.
        /// </summary>
        /// <param name="pixelOffset">The pixel offset.</param>
        private void DrawGridLine(int pixelOffset)
        {
            if (!m_gridVisible)
            {
                return;
            }

            this.WorkAreaGraphics.DrawLine(this.GridPen, pixelOffset, 0, pixelOffset, IndicatorArea.Height - 1);
        }

        /// <summary>
        /// Draws the grid and the newest samples in the part of the work area freed by shifting.
        /// </summary>
        /// <param name="pixelOffset">The number of pixels shifted.</param>
        private void DrawNewSamples(int pixelOffset)
        {
            if (!m_initialized)
            {
                return;
            }

            // The strip spans pixelOffset + 1 columns; for example, width 240 and offset 3 give
            // columns 236 through 239.
            int startX = WorkAreaBitmap.Width - pixelOffset - 1;
            int endX = WorkAreaBitmap.Width - 1;

            DrawGridLines(startX, endX);

            // Once the scrolled distance reaches the grid spacing, a vertical line is drawn where
            // the spacing was crossed. For example, spacing 120, offset 118 and shift 3 give 121,
            // a line at 239 - 1 = 238, and a new offset of 1.
            if (m_curvePointOffset + pixelOffset < m_pointCountToShift)
            {
                m_curvePointOffset += pixelOffset;
            }
            else
            {
                int gridLineOffset = IndicatorArea.Width - 1 - (m_curvePointOffset + pixelOffset - m_pointCountToShift);
                DrawGridLine(gridLineOffset);
                m_curvePointOffset = IndicatorArea.Width - 1 - gridLineOffset;
            }

            // Only curves with a data source draw their newest sample into the freed columns.
            foreach (ICurve curve in Curves)
            {
                if (curve.DataSource != null)
                {
                    curve.DrawSample(startX, endX);
                }
            }
        }

        private void UpdateCurveBounds()
        {
            if (!m_initialized)
            {
                return;
            }

            foreach (ICurve item in Curves)
            {
                // Each curve must be a CurveCF; it takes the indicator rectangle as its bounds.
                CurveCF curve = (CurveCF)item;
                curve.Left = IndicatorArea.Left;
                curve.Top = IndicatorArea.Top;
                curve.Width = IndicatorArea.Width;
                curve.Height = IndicatorArea.Height;
            }
        }

        private void InitializeTrend()
        {
            // The flag is set first, because the steps after it and every later call gated on
            // m_initialized rely on it. The data is loaded before the timer is registered, and the
            // bitmap is cleared last.
            m_initialized = true;
            TrendViewerLogic.UpdateCacheForTrendViewers(TimeRange, FullName, (int)CanvasWidth);
            TrendViewerLogic.UpdateCurvesWithLatestData();
            RegisterTrendOnTimer();
            TrendViewerLogic.HookUpRepaintEventsForCurves();
            TrendViewerLogic.HookUpTrendDataServiceEvents();
            ClearWorkAreaBitmap();
        }

        private void DrawValueTimeScaleHairNeedle(OffscreenGraphics g)
        {
            if (!TrendViewerLegendSettings.LegendVisible)
            {
                return;
            }

            Rectangle indicatorArea = IndicatorArea;
            int location = indicatorArea.Right - TrendViewerLegendSettings.HairNeedlePos;
            // The head is seven rows above the indicator top. Row i is 2i + 1 px wide and sits i +
            // 1 px above the top, so the rows widen upward. A vertical line then crosses the
            // indicator.
            for (int i = 0; i < 7; ++i)
            {
                g.DrawLine(LineCursorPen,
                           location - i, IndicatorArea.Top - i - 1,
                           location + i, IndicatorArea.Top - i - 1);
            }

            g.DrawLine(LineCursorPen,
                       location, IndicatorArea.Bottom,
                       location, IndicatorArea.Top);
        }

        /// <summary>
        /// Draws the minimum time of the time scale.
        /// </summary>
        /// <param name="g">The graphics to use.</param>
        /// <param name="margin">The margin of the value.</param>
        /// <param name="leftStart">Returns the left edge of the time scale.</param>
        /// <param name="locationY">Returns the vertical position of the time texts.</param>
        /// <param name="workingWidth">Returns the available space.</param>
        /// <returns>
        /// The minimum time of the time scale.
        /// </returns>
        private DateTime DrawTimeScaleMinimum(OffscreenGraphics g, ThicknessCF margin, out double leftStart, out double locationY, out double workingWidth)
        {
            DateTime dateTime = TrendViewerLogic.DoubleToDateTime(TimeScaleMinimum);

            string dateAndTime = this.GetTimeText(dateTime);
            SizeF scaleMark = TextMeasurementHelper.MeasureString(dateAndTime, Font);

            leftStart = this.Left + margin.Left;
            workingWidth = this.Width - (margin.Left + margin.Right);
            double workingHeight = this.Height - (margin.Bottom + margin.Top);
            // The text is centered vertically in the margin's height. Horizontally it is centered
            // on the margin's left edge, but never starts within 16 px of the control's left edge.
            locationY = this.Top + margin.Top + ((workingHeight - scaleMark.Height) / 2d);

            double locationX = leftStart - (scaleMark.Width / 2f);

            if (locationX < this.Left + 16)
            {
                //may not overlap limit line
                locationX = this.Left + 16;
            }

            g.DrawString(dateAndTime, Font, ForegroundBrush, (float)locationX, (float)locationY);

            return dateTime;
        }

        private void DrawTimeScaleTicks(OffscreenGraphics g, DateTime minDateTime, double leftStart, double locationY, double workingWidth)
        {
            // While data is loading, the maximum time and the loading message replace the tick
            // labels.
            if (TrendViewerLogic.IsLoadingData)
            {
                DrawTimeScaleMaximum(g, locationY);
                return;
            }

            // At least 2 ticks are used. Seconds per tick are truncated; for example, a 10-minute
            // range with 3 ticks gives 300 s per tick, and a working width of 240 spaces labels
            // 120 px apart.
            int tickCount = Math.Max(TimeScaleMajorTickCount, 2);
            double xSpace = workingWidth / (tickCount - 1);
            TimeSpan timeRange = TimeRange;
            int secondsPerTick = (int)(timeRange.TotalSeconds / (tickCount - 1));
            DateTime dateTime = minDateTime;
            double locationX = leftStart;

            for (int i = 1; i < tickCount; ++i)
            {
                locationX += xSpace;
                dateTime = dateTime.AddSeconds(secondsPerTick);
                DrawCenteredText(g, this.GetTimeText(dateTime), locationX, locationY);
            }
        }

        private void DrawTimeScaleMaximum(OffscreenGraphics g, double locationY)
        {
            DateTime max = TrendViewerLogic.DoubleToDateTime(TimeScaleMaximum);

            string value = this.GetTimeText(max);
            SizeF size = TextMeasurementHelper.MeasureString(value, Font);

            double x;
            // The label is right-aligned and inset by the right margin, but never by more than 16
            // px from the control's right edge.
            if (this.TimeTextScaleMargin.Right > 16)
            {
                x = this.Right - 16 - size.Width;
            }
            else
            {
                x = this.Right - this.TimeTextScaleMargin.Right - size.Width;
            }

            g.DrawString(value, Font, ForegroundBrush, (float)x, (float)locationY);

            DrawTrendStateText(g, locationY);
        }

        private void DrawCenteredText(OffscreenGraphics g, string text, double centerX, double locationY)
        {
            SizeF size = TextMeasurementHelper.MeasureString(text, Font);
            float halfWidth = size.Width / 2f;
            g.DrawString(text, Font, ForegroundBrush, (float)centerX - halfWidth, (float)locationY);
        }

        private void DrawTrendStateText(OffscreenGraphics g, double locationY)
        {
            // Centered on the control, shifted by half the difference between the left and right
            // text margins; for example, Left 0, Width 300 and margins 40 and 20 give 150 + 10 =
            // 160.
            var alignment = this.Left + this.Width / 2 + ((this.TimeTextScaleMargin.Left - this.TimeTextScaleMargin.Right) / 2);

            if (TrendViewerLogic.IsHistoryMode)
            {
                DrawHistoryStateText(g, alignment, locationY);
                return;
            }

            DrawLoadingDataText(g, alignment, locationY);
        }

        private void DrawHistoryStateText(OffscreenGraphics g, double centerX, double locationY)
        {
            // While history data is loading, the load message replaces the history label.
            string text = TrendViewerLogic.IsLoadingHistory
                ? MultiLanguageCFExtension.GetTranslation(TextsCF.TrendLoadHistoryMessage)
                : MultiLanguageCFExtension.GetTranslation(TextsCF.TrendHistory);

            DrawCenteredText(g, text, centerX, locationY);
        }

        private void DrawLoadingDataText(OffscreenGraphics g, double centerX, double locationY)
        {
            DrawCenteredText(g, MultiLanguageCFExtension.GetTranslation(TextsCF.TrendLoadDataMessage), centerX, locationY);
        }

        private void CreateTrendLegend(int xPos, int yPos)
        {
            // At most one legend exists at a time; further calls return while one is open.
            if (this.m_trendViewerLegend != null)
            {
                return;
            }

            int x = xPos;
            int y = yPos;

            // Explicit coordinates are made relative to the main screen's content location. The
            // Int32.MinValue sentinel is passed through unchanged.
            if (x != Int32.MinValue && y != Int32.MinValue)
            {
                Point scrMnPos = ScreenManager.MainScreen.ContentLocation;
                x = x + scrMnPos.X;
                y = y + scrMnPos.Y;
            }

            this.m_trendViewerLegend = new TrendViewerLegend(this, OwnerForm, x, y);

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                this.m_trendViewerLegend.Parent = OwnerForm;
            }
            // The legend is closed when the owner form closes; the handler then unsubscribes
            // itself.
            OwnerForm.Closed += new EventHandler(OnOwnerFormClosed);

            this.m_trendViewerLegend.TimePos = m_dateTimeEditService.Value.LocalTime;
            this.m_trendViewerLegend.Show();
            this.TrendViewerLegendSettings.LegendVisible = true;
            Invalidate();
        }

        private void OnOwnerFormClosed(object sender, EventArgs e)
        {
            CloseTrendLegend(false);
            OwnerForm.Closed -= OnOwnerFormClosed;
        }

        private void EnterHistoryMode()
        {
            // Only the first entry copies the live range into the history span and records the
            // reference time. Re-entering keeps both and only reloads the window.
            if (!TrendViewerLogic.IsHistoryMode)
            {
                TimeRangeForDataRetrieval = m_timeRange;
                TimeWhenHistSet = m_dateTimeEditService.Value.LocalTime;
                TrendViewerLogic.EnterHistoryMode();
            }

            ShowHistoryOffsetMode();
        }

        private void ShowHistoryLive()
        {
            // Does nothing when already live.
            if (!TrendViewerLogic.IsHistoryMode)
            {
                return;
            }

            ClearWorkAreaBitmap();

            TrendViewerLogic.LeaveHistoryMode();

            ShowHistoryLiveCleanup();
        }

        private void ShowHistoryLiveCleanup()
        {
            // Same order as a live TimeRange change: unregister, reload, recompute the time scale,
            // register, refresh the legend time.
            UnregisterTrendOnTimer();
            UpdateCurvesWithLatestData();
            TrendViewerLogic.UpdateTimeScale();
            RegisterTrendOnTimer();
            SetHairNeedleTimePos();
        }

        private void ChangeUpdateState()
        {
            if (TrendViewerLogic.IsHistoryMode)
            {
                ShowHistoryLive();
                return;
            }

            EnterHistoryMode();
        }

        private void ShowHistoryDialog()
        {
            // The reference time is refreshed only when coming from live mode, so an open history
            // window keeps its anchor.
            if (!TrendViewerLogic.IsHistoryMode)
            {
                TimeWhenHistSet = m_dateTimeEditService.Value.LocalTime;
            }

            var data = new TrendHistoryData();
            // For example, reference 12:00, offset 0 and range 10 minutes give 11:50 to 12:00 as
            // the dialog's initial window.
            data.StartDate = TimeWhenHistSet.Value - TimeOffset - TimeRange;
            data.EndDate = TimeWhenHistSet.Value - TimeOffset;

            data = TrendViewerLogic.ShowHistory(data);

            // A null result from the dialog leaves the range and offset unchanged.
            if (data == null)
            {
                return;
            }

            TimeRangeForDataRetrieval = data.TimeRange;
            // The field is written directly instead of through TimeOffset, so the window is
            // reloaded once, by the call below.
            m_timeOffset = data.GetTimeOffset(TimeWhenHistSet.Value);
            ShowHistoryOffsetMode();
        }

        private void ShowHistoryOffsetMode()
        {
            ClearWorkAreaBitmap();
            // The window ends at the reference time minus TimeOffset and starts TimeRange earlier;
            // TimeRange here returns the history span when one is set.
            TrendViewerLogic.UpdateCurvesWithHistoricalData(TimeWhenHistSet.Value - TimeOffset - TimeRange, TimeWhenHistSet.Value - TimeOffset);
            Invalidate();
        }

        private void OnCurveListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Only additions are handled: each new item receives this viewer as its TrendViewer.
            if (e.ListChangedType != System.ComponentModel.ListChangedType.ItemAdded)
            {
                return;
            }

            (m_curves[e.NewIndex] as CurveCF).TrendViewer = this;
        }

        private void UpdateCurvesWithLatestData()
        {
            if (!m_initialized)
            {
                return;
            }

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            TrendHistoryParameters parameters;
            // The work area is cleared and redrawn only if TrendViewerLogic accepts a new
            // latest-data job; otherwise nothing changes.
            var registered = TrendViewerLogic.TryRegisterNewJobWithLatestDataAndReturnRegisteredParameters(out parameters);

            if (!registered)
            {
                return;
            }

            ClearWorkAreaBitmap();

            UpdateCurvesWithPreRegisteredRangeOfLatestData(parameters);

            Invalidate();
        }

        private void UpdateCurvesWithPreRegisteredRangeOfLatestData(TrendHistoryParameters parameters)
        {
            UpdateCurveBounds();
            TrendViewerLogic.UpdateCurvesWithPreRegisteredRangeOfData(parameters);
            // A reload redraws the whole area, so the vertical grid tracking restarts from the
            // right edge.
            m_curvePointOffset = 0;
        }

        private void SetMinimumOfCurves()
        {
            foreach (ICurve curve in this.Curves)
            {
                curve.ValueScaleMinimum = this.ValueScaleMinimum;
            }
        }

        private void SetMaximumOfCurves()
        {
            foreach (ICurve curve in this.Curves)
            {
                curve.ValueScaleMaximum = this.ValueScaleMaximum;
            }
        }

        private bool IsHistoryTimeRangeSet()
        {
            if (!TrendViewerLogic.IsHistoryMode)
            {
                return false;
            }
            // History mode with a non-zero history span is what switches the TimeRange getter to
            // that span.
            return TimeRangeForDataRetrieval.Ticks != 0;
        }

        #region implement ITrendViewCF

        TimeSpan ITrendViewerCF.TimeRange
        {
            get { return TimeRange; }
            set { TimeRange = value; }
        }

        TimeSpan ITrendViewerCF.TimeOffset
        {
            get { return TimeOffset; }
            set { TimeOffset = value; }
        }

        ICurveList ITrendViewerCF.Curves
        {
            get { return Curves; }
        }

        string ITrendViewerCF.FullName
        {
            get { return FullName; }
        }

        int ITrendViewerCF.ValueScaleMajorTickCount
        {
            get { return ValueScaleMajorTickCount; }
            set { ValueScaleMajorTickCount = value; }
        }

        int ITrendViewerCF.ValueScaleMinorTickCount
        {
            get { return ValueScaleMinorTickCount; }
            set { ValueScaleMinorTickCount = value; }
        }

        ITrendViewerLegendSettings ITrendViewerCF.TrendViewerLegendSettings
        {
            get { return TrendViewerLegendSettings; }
        }

        string ITrendViewerCF.FontFamily
        {
            get { return FontFamily; }
        }

        int ITrendViewerCF.UpdateInterval
        {
            get { return UpdateInterval; }
        }

        void ITrendViewerCF.ShowLegend(int xPos, int yPos)
        {
            ShowLegend(xPos, yPos);
        }

        void ITrendViewerCF.ShowLegend()
        {
            ShowLegend();
        }

        void ITrendViewerCF.ShowHistory(string trendHistoryMode)
        {
            ShowHistory(trendHistoryMode);
        }

        void ITrendViewerCF.CloseTrendLegend()
        {
            CloseTrendLegend(false);
        }

        void ITrendViewerCF.InvalidateWorkArea()
        {
            InvalidateWorkArea();
        }

        void ITrendViewerCF.RecreateWorkArea()
        {
            RecreateWorkArea();
        }

        void ITrendViewerCF.UpdateCurves()
        {
            UpdateCurves();
        }

        #endregion


        #region implement ITrendViewerCanvas

        double ITrendViewerCanvas.ValueScaleMaximum
        {
            get { return ValueScaleMaximum; }
            set { ValueScaleMaximum = value; }
        }

        double ITrendViewerCanvas.ValueScaleMinimum
        {
            get { return ValueScaleMinimum; }
            set { ValueScaleMinimum = value; }
        }

        double ITrendViewerCanvas.TimeScaleMaximum
        {
            get { return TimeScaleMaximum; }
            set { TimeScaleMaximum = value; }
        }

        double ITrendViewerCanvas.TimeScaleMinimum
        {
            get { return TimeScaleMinimum; }
            set { TimeScaleMinimum = value; }
        }

        double ITrendViewerCanvas.CanvasWidth
        {
            get { return CanvasWidth; }
        }

        double ITrendViewerCanvas.CanvasHeight
        {
            get { return CanvasHeight; }
        }

        #endregion

        #region implement ITrendViewerCFSignature

        void ITrendViewerCFSignature.RegisterTrendOnTimer()
        {
            RegisterTrendOnTimer();
        }

        void ITrendViewerCFSignature.UnregisterTrendOnTimer()
        {
            UnregisterTrendOnTimer();
        }

        string ITrendViewerCFSignature.GetTimeText(DateTime dateTime)
        {
            return GetTimeText(dateTime);
        }

        #endregion
    }
}
