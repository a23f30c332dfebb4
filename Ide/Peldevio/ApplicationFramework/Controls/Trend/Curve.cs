/*
 * Draws one trend curve as WPF polylines inside a trend viewer canvas, using a data source looked
 * up by name through the global reference service. Samples come in through Update, which reads
 * DataSource.Value, or through UpdateWithHistoricalData, and are stored in CurveLogic. ShowSegment
 * turns the stored pixel values into point collections and starts a new collection after each
 * value CurveLogic reports as not good, so the line breaks at gaps. UpdatePolylineSegments then
 * matches the polyline visual children to those collections. Value scale limits are dependency
 * properties shared with TrendViewer, and a change to either one is pushed into CurveLogic and
 * raises RepaintNeeded.
 */
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Converters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    /// <summary>
    /// Represents an individual curve for the trend viewer.
    /// </summary>
    [MappedCFType(typeof(CurveCF))]
    [DefaultProperty("Value")]
    public class Curve : FrameworkElement, ICurve, ICloneable, IParentContainer, IDisplayName, INotifyPropertyChanged, IDataConnection, IExpressionName
    {
        /// <summary>
        /// Both scale properties are the TrendViewer properties with Curve added as an owner, so
        /// they share identity and default values, and both use PointersPropertyChanged as their
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty ValueScaleMaximumProperty;
        public static readonly DependencyProperty ValueScaleMinimumProperty;
        public static readonly DependencyProperty DisplayNameProperty;
        /// <summary>
        /// Shares Meter's Value property and default value, with no change callback.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Both services are lazy, so they are not resolved until their Value is first read.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactoryService;
        /// <summary>
        /// One polyline per unbroken run of good samples, and also the whole visual child list. The
        /// constructor adds the first entry, and UpdatePolylineSegments always keeps at least one,
        /// which the Thickness getter relies on by reading index 0.
        /// </summary>
        private readonly List<Polyline> polylines;
        private readonly CurveLogic logic;
        private readonly NotifyPropertyChangedHelperCF notifyChangeHelper;
        private string dataSourceName;
        /// <summary>
        /// Kept as a System.Drawing color and converted to a WPF color whenever a brush is built.
        /// </summary>
        private System.Drawing.Color color;
        private IValue dataSource;
        private string expressionName;

        static Curve()
        {
            // The defaults are copied from the owning TrendViewer metadata, but the callback is
            // local, so a change on a Curve routes to PointersPropertyChanged.
            var valueScaleMaximumPropertyMetadata = new FrameworkPropertyMetadata(TrendViewer.ValueScaleMaximumProperty.DefaultMetadata.DefaultValue, PointersPropertyChanged);
            ValueScaleMaximumProperty = TrendViewer.ValueScaleMaximumProperty.AddOwner(typeof(Curve), valueScaleMaximumPropertyMetadata);
            var valueScaleMinimumPropertyMetadata = new FrameworkPropertyMetadata(TrendViewer.ValueScaleMinimumProperty.DefaultMetadata.DefaultValue, PointersPropertyChanged);
            ValueScaleMinimumProperty = TrendViewer.ValueScaleMinimumProperty.AddOwner(typeof(Curve), valueScaleMinimumPropertyMetadata);
            var valuePropertyMetadata = new FrameworkPropertyMetadata(Meter.ValueProperty.DefaultMetadata.DefaultValue);
            ValueProperty = Meter.ValueProperty.AddOwner(typeof(Curve), valuePropertyMetadata);
            var displayNamePropertyMetadata = new FrameworkPropertyMetadata(string.Empty);
            // DisplayName is registered fresh rather than shared, and defaults to an empty string.
            DisplayNameProperty = DependencyProperty.Register("DisplayName", typeof(string), typeof(Curve), displayNamePropertyMetadata);
        }

        /// <summary>
        /// Initializes a new instance of the Curve class.
        /// </summary>
        public Curve() : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the Curve class.
        /// </summary>
        /// <param name="globalReferenceService">The <see cref="IGlobalReferenceService"/> instance to be used.</param>
        public Curve(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            Assert.IsNotNull(globalReferenceService, nameof(globalReferenceService));

            this.globalReferenceService = globalReferenceService;
            // Unlike the reference service, the binder factory is always taken from the service
            // container and cannot be injected.
            propertyBinderFactoryService = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            notifyChangeHelper = new NotifyPropertyChangedHelperCF(this);
            logic = new CurveLogic();

            // The first polyline must exist before Thickness and Color are set, because both
            // setters only touch polylines already in the list.
            polylines = new List<Polyline>();
            var polylineControl = new Polyline();
            polylines.Add(polylineControl);
            this.AddVisualChild(polylineControl);

            Thickness = 2;
            Color = TrendViewerLogic.DefaultCurveColor;

            // Pushes the initial scale limits into CurveLogic by hand, because the change callback
            // does not run for default values. Parent is still null here, so the CurveLogic getter
            // leaves its canvas null.
            CurveLogic.ValueScaleMinimum = ValueScaleMinimum;
            CurveLogic.ValueScaleMaximum = ValueScaleMaximum;
        }

        #region Private Methods

        /// <summary>
        /// Returns the existing polyline at index, or appends a new one that takes the current
        /// Color and Thickness. Callers ask for indices in ascending order, so a missing index
        /// always equals Count. For example, with 2 polylines, index 2 creates the third.
        /// </summary>
        private Polyline GetPolyline(int index)
        {
            Polyline polyline;
            if (polylines.Count <= index)
            {
                polyline = new Polyline();
                polyline.Stroke = new SolidColorBrush(ColorConverterFX.ConvertToFXColor(Color));
                polyline.StrokeThickness = Thickness;
                this.AddVisualChild(polyline);
                polylines.Add(polyline);
            }
            else
            {
                polyline = polylines[index];
            }
            return polyline;
        }

        private void RemoveLastPolyline()
        {
            if (polylines.Count == 0)
                return;

            var polyline = polylines[polylines.Count - 1];
            polylines.Remove(polyline);
            // Points is cleared before the polyline leaves the visual tree, so a detached polyline
            // keeps no reference to the point collection.
            polyline.Points = null;
            this.RemoveVisualChild(polyline);
        }

        /// <summary>
        /// Gives the first collection a polyline even when it is empty, so at least one polyline is
        /// always kept. Later empty collections, which come from consecutive bad values, are
        /// skipped. For example, [A, empty, B] maps to polylines 0 = A and 1 = B, and any polylines
        /// after that are removed.
        /// </summary>
        private void UpdatePolylineSegments(List<PointCollection> pointCollections)
        {
            var polylineIndex = 0;
            foreach (var pointCollection in pointCollections)
            {
                if (pointCollection.Count == 0 && polylineIndex > 0)
                    continue;
                var polyline = GetPolyline(polylineIndex);
                polylineIndex += 1;
                polyline.Points = pointCollection;
            }

            while (polylines.Count > polylineIndex)
            {
                RemoveLastPolyline();
            }
        }

        #endregion Private Methods
        
        #region Public Properties
        
        /// <summary>
        /// Gets or sets the width value of the <see cref="Curve"/>. 
        /// This can only be set at design time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new double Width
        {
            // Passes straight through to the base Width, and the Hidden attribute keeps it out of
            // designer serialization.
            get { return base.Width; }
            set { base.Width = value; }
        }

        /// <summary>
        /// Gets or sets the height value of the <see cref="Curve"/>.
        /// This can only be set at design time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new double Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        #endregion Public Properties

        #region IDataConnection Implementation

        /// <inheritdoc/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets the current IValue.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual IValue DataSource
        {
            get { return dataSource; }
            private set { dataSource = value; }
        }

        /// <summary>
        /// Gets or sets the RDB tag name for the data source.
        /// </summary>
        [DataConnectionName("DataSourceType")]
        public virtual string DataSourceName
        {
            get { return dataSourceName; }
            set
            {
                // Returns early only when the name is unchanged and either a source is already
                // resolved or the name is null. An unchanged non-null name whose earlier lookup
                // left DataSource null is looked up again.
                if (dataSourceName == value && (DataSource != null || value == null)) return;
                dataSourceName = value;
                // The IValue is resolved at assignment time, so a later change in the reference
                // service is not seen until the name is set again.
                DataSource = globalReferenceService.Value.GetObject<IValue>(dataSourceName);
            }
        }
        
        /// <summary>
        /// Gets the <see cref="Type"/> of the <see cref="DataSource"/> object.
        /// </summary>
        public Type DataSourceType
        {
            get
            {
                // Null means no data source is resolved, either because no name is set or because
                // the lookup found nothing.
                if (DataSource == null)
                {
                    return null;
                }

                return DataSource.GetType();
            }
        }

        #endregion

        #region DataItem Properties

        /// <summary>
        /// Gets or sets the data item name to bind the Pointer.ValueScaleMaximumProperty to.
        /// </summary>
        public virtual string ValueScaleMaximumDataConnection
        {
            // Reads the binding through the property binder, which gives an empty string when no
            // WPF binder is available.
            get { return GetBoundDataItemName(this, ValueScaleMaximumProperty); }
            set
            {
                // The binding is applied first, and then PropertyChanged is raised with the
                // connection property's name.
                SetDataConnection(value, this, ValueScaleMaximumProperty);
                notifyChangeHelper.FirePropertyChanged(nameof(Curve.ValueScaleMaximumDataConnection));
            }
        }
        
        /// <summary>
        /// Gets or sets the data item name to bind the Pointer.ValueScaleMinimumProperty to.
        /// </summary>
        public virtual string ValueScaleMinimumDataConnection
        {
            get { return GetBoundDataItemName(this, ValueScaleMinimumProperty); }
            set
            {
                SetDataConnection(value, this, ValueScaleMinimumProperty);
                notifyChangeHelper.FirePropertyChanged(nameof(Curve.ValueScaleMinimumDataConnection));
            }
        }

        #endregion

        #region IExpressionName

        /// <inheritdoc/>
        public virtual string ExpressionName
        {
            get { return expressionName; }
            set
            {
                // Unchanged values return early, so CurveLogic is only updated on a real change.
                if (expressionName == value)
                    return;

                expressionName = value;
                CurveLogic.ExpressionName = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="TrendViewerCanvas"/>.
        /// </summary>
        private TrendViewerCanvas TrendViewerCanvasControl
        {
            // A direct cast, so the result is null when there is no parent and the cast throws
            // when the parent is a different element type.
            get { return (TrendViewerCanvas) Parent; }
        }

        /// <summary>
        /// Gets the curve logic.
        /// </summary>
        private CurveLogic CurveLogic
        {
            get
            {
                // The canvas is reassigned on every access, so the logic always works against the
                // current parent.
                logic.TrendViewerCanvas = TrendViewerCanvasControl;
                return logic;
            }
        }

        /// <inheritdoc/>
        protected override Visual GetVisualChild(int index)
        {
            // The visual children are exactly the polylines list, in the same order.
            return polylines[index];
        }

        /// <inheritdoc/>
        protected override int VisualChildrenCount
        {
            get { return polylines.Count; }
        }

        /// <inheritdoc/>
        protected override Size MeasureOverride(Size finalSize)
        {
            // The parameter holds the available size, and each polyline is measured against it
            // before the base result is returned.
            foreach (var polyline in polylines)
                polyline.Measure(new Size(finalSize.Width, finalSize.Height));

            return base.MeasureOverride(finalSize);
        }

        /// <inheritdoc/>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Every polyline is arranged over the full rectangle, so all of them share one
            // coordinate space and their points are used as canvas pixels directly.
            foreach (var polyline in polylines)
                polyline.Arrange(new Rect(finalSize));

            return base.ArrangeOverride(finalSize);
        }

        #endregion Properties

        #region Curve Update

        /// <inheritdoc/>
        protected virtual bool Update(DateTime dateTime)
        {
            // Live sampling runs only at runtime, and the assertion flags any call made in design
            // mode.
            Assert.IsTrue(PeldevioDesignerProperties.IsInDesignMode == false, "This should only run while in runtime.");

            // Equal canvas limits mean a zero value range. In that case, or when no source is
            // resolved, the sample is dropped and not stored.
            if (TrendViewerCanvasControl.ValueScaleMinimum == TrendViewerCanvasControl.ValueScaleMaximum ||
                DataSource == null)
            {
                return false;
            }

            // Samples that arrive before the element is loaded are dropped as well.
            if (!IsLoaded)
            {
                return false;
            }

            // A line needs two samples, so the method returns true, and draws, only once
            // CurveLogic holds more than one sample.
            CurveLogic.InsertDataSample(dateTime, DataSource.Value);
            if (CurveLogic.CurveDataCount > 1)
            {
                ShowSegment();
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected virtual void UpdateWithHistoricalData(IList<ILogData> logDataList, DateTime endTime)
        {
            // Calls from another thread are marshalled synchronously to the dispatcher thread, and
            // the method then returns so the work is not done twice.
            if (!CheckAccess())
            {
                Dispatcher.Invoke(() => { UpdateWithHistoricalData(logDataList, endTime); });
                return;
            }

            // The historical data is stored even when no canvas is present or the range is zero.
            // Only the drawing is skipped in those cases.
            CurveLogic.UpdateWithHistoricalData(logDataList, endTime);
            if (TrendViewerCanvasControl == null ||
                TrendViewerCanvasControl.ValueScaleMinimum == TrendViewerCanvasControl.ValueScaleMaximum)
            {
                return;
            }

            ShowSegment();
        }

        /// <inheritdoc/>
        protected virtual object GetCurveValueAtTime(DateTime time)
        {
            // Delegates the lookup to CurveLogic.
            return CurveLogic.GetCurveValueAtTime(time);
        }
        
        /// <inheritdoc/>
        protected virtual object Clone()
        {
            // Uses the parameterless constructor, so the clone gets its services from the service
            // container.
            var clonedValue = new Curve
            {
                DisplayName = DisplayName,
                Color = Color,
                Thickness = Thickness,
                ValueScaleMinimumDataConnection = ValueScaleMinimumDataConnection,
                ValueScaleMaximumDataConnection = ValueScaleMaximumDataConnection,
                ValueScaleMinimum = ValueScaleMinimum,
                ValueScaleMaximum = ValueScaleMaximum
            };
            ((ICurve)clonedValue).IsVisible = IsVisible;
            // Setting the name on the clone runs the reference lookup again, so the clone resolves
            // its own DataSource. IsVisible is set through ICurve on the line above, so it also
            // changes Visibility and raises RepaintNeeded, which has no subscribers yet.
            clonedValue.DataSourceName = DataSourceName;
            clonedValue.ExpressionName = ExpressionName;

            return clonedValue;
        }

        /// <summary>
        /// Shows the segment of curve in control.
        /// </summary>
        public void ShowSegment()
        {
            // Starts with one collection, so the list passed to UpdatePolylineSegments is never
            // empty.
            var polylineCollection = new PointCollection();
            var polylinePoints = new List<PointCollection>
            {
                polylineCollection
            };

            if (CurveLogic.CurveDataCount >= 1)
            {
                // The canvas time scale limits are OLE Automation dates, and they are converted to
                // ticks for CalculateTimePosition.
                var startTime = DateTime.FromOADate(TrendViewerCanvasControl.TimeScaleMinimum);
                var endTime = DateTime.FromOADate(TrendViewerCanvasControl.TimeScaleMaximum);
                var firstTimeTicks = startTime.Ticks;
                var endTimeTicks = endTime.Ticks;
                // Holds the previous pixel value across iterations. Its starting value comes from
                // ResourceLoader.
                var firstValue = ResourceLoader.GetInt(42);
                var hadBadValue = false;
                // Iterates the list returned by GetCurveDataListClone rather than the logic's own
                // storage.
                var curveDataList = CurveLogic.GetCurveDataListClone();
                for (var dataIndex = 0; dataIndex < curveDataList.Count; dataIndex += 1)
                {
                    var currentCurveData = curveDataList[dataIndex];
                    var pixelValue = currentCurveData.PixelValue;
                    var time = currentCurveData.Time;

                    // After a bad value, the next sample starts a new collection, so the polyline
                    // breaks. The new collection is created even if that sample is later ignored
                    // or bad, which is why UpdatePolylineSegments skips empty collections.
                    if (hadBadValue)
                    {
                        polylineCollection = new PointCollection();
                        polylinePoints.Add(polylineCollection);
                        hadBadValue = false;
                    }

                    // An ignored sample leaves firstValue unchanged, so the next good sample is
                    // compared with the last sample that was not ignored.
                    if (CurveLogic.ShouldValueBeIgnored(pixelValue, firstValue))
                    {
                        continue;
                    }

                    // A bad value is still stored as the previous value, and it is passed to
                    // ShouldValueBeIgnored for the next sample.
                    if (!CurveLogic.IsValueGood(pixelValue))
                    {
                        hadBadValue = true;
                        firstValue = pixelValue;
                        continue;
                    }

                    var pixelX = TrendViewerLogic.CalculateTimePosition(time, firstTimeTicks, endTimeTicks, TrendViewerCanvasControl.CanvasWidth);
                    // For example, with values 10, 12, bad, 15, 15 at x0 to x4, the first
                    // collection gets (x0,10), (x1,10), (x1,12). The second gets (x3,15) and then
                    // (x4,15), with no extra point because the two values are equal.
                    CalculateSegmentAtTimePosition(polylineCollection, firstValue, pixelValue, pixelX);
                    firstValue = pixelValue;
                }
            }

            UpdatePolylineSegments(polylinePoints);
        }

        /// <summary>
        /// Calculates the segment at the specified time position.
        /// </summary>
        /// <param name="polylineCollection">The PointCollection to add the points to.</param>
        /// <param name="firstValue">The previous value.</param>
        /// <param name="secondValue">The new value.</param>
        /// <param name="timePosition">The time position of the value.</param>
        private void CalculateSegmentAtTimePosition(PointCollection polylineCollection, int firstValue, int secondValue, double timePosition)
        {
            // Draws a staircase. The previous value is held horizontally up to the new time
            // position, then the line jumps vertically. The extra point is added only when the
            // collection already has points and the value changed, so a new run starts with a
            // single point.
            if (polylineCollection.Count > 0 && firstValue != secondValue)
            {
                polylineCollection.Add(new Point(timePosition, firstValue));
            }

            polylineCollection.Add(new Point(timePosition, secondValue));
        }

        #endregion Curve Update

        #region ICurve Implementation

        /// <inheritdoc/>
        [Localizable(true)]
        public virtual string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        /// <inheritdoc/>
        public virtual System.Drawing.Color Color
        {
            get { return color; }
            set
            {
                // Replaces the brush on every existing polyline. Polylines created later get the
                // color from GetPolyline.
                color = value;
                var mediaColor = ColorConverterFX.ConvertToFXColor(color);
                foreach (var polyline in polylines)
                {
                    polyline.Stroke = new SolidColorBrush(mediaColor);
                }
            }
        }

        /// <inheritdoc/>
        public virtual double Thickness
        {
            // Reads the first polyline, on the rule that all polylines share one thickness. The
            // setter updates the existing ones, and GetPolyline copies the value into new ones.
            get { return polylines[0].StrokeThickness; }
            set
            {
                foreach (var polyline in polylines)
                {
                    polyline.StrokeThickness = value;
                }
            }
        }

        /// <inheritdoc/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        /// <inheritdoc/>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

        /// <summary>
        /// Passes the value scale limits to the curve logic and requests a repaint.
        /// </summary>
        private void OnValueMinimumScalePropertyChanged()
        {
            // Both limits are pushed together whichever one changed, so CurveLogic never holds
            // half of an update.
            CurveLogic.ValueScaleMinimum = ValueScaleMinimum;
            CurveLogic.ValueScaleMaximum = ValueScaleMaximum;
            FireRepaintNeededEvent();
        }

        /// <summary>
        /// Invoked when the Pointers's ValueScaleMaximum or ValueScaleMinimum property values are changed.
        /// </summary>
        private static void PointersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Scale changes in design mode are ignored, so nothing is pushed into CurveLogic and
            // no repaint is raised.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            var item = (Curve) d;
            item.OnValueMinimumScalePropertyChanged();
        }

        /// <inheritdoc/>
        double ICurve.ValueScaleMaximum
        {
            get { return ValueScaleMaximum; }
            set
            {
                // Through ICurve, a value set on a bound property is ignored so the data item
                // binding keeps control. The class property setter does not make this check.
                if (HasDataConnection(this, ValueScaleMaximumProperty))
                    return;
                ValueScaleMaximum = value;
            }
        }

        /// <inheritdoc/>
        double ICurve.ValueScaleMinimum
        {
            get { return ValueScaleMinimum; }
            set
            {
                if (HasDataConnection(this, ValueScaleMinimumProperty))
                    return;
                ValueScaleMinimum = value;
            }
        }

        /// <inheritdoc/>
        bool ICurve.Update(DateTime dateTime)
        {
            return Update(dateTime);
        }
        
        /// <inheritdoc/>
        bool ICurve.IsVisible
        {
            get { return this.IsVisible; }
            set
            {
                // Hiding uses Collapsed, so a hidden curve takes no layout space. RepaintNeeded is
                // raised in both cases.
                if (value)
                    this.Visibility = Visibility.Visible;
                else
                    this.Visibility = Visibility.Collapsed;
                FireRepaintNeededEvent();
            }
        }

        /// <summary>
        /// Draw the sample.
        /// </summary>
        /// <param name="pixelX">X-position to place the sample at.</param>
        /// <param name="pixelY">Y-position to place the sample at.</param>
        void ICurve.DrawSample(int pixelX, int pixelY)
        {
        }
        
        /// <inheritdoc/>
        void ICurve.UpdateWithHistoricalData(IList<ILogData> logDataList, DateTime endTime)
        {
            UpdateWithHistoricalData(logDataList, endTime);
        }
        
        /// <inheritdoc/>
        object ICurve.GetCurveValueAtTime(DateTime time)
        {
            return GetCurveValueAtTime(time);
        }

        /// <inheritdoc/>
        double ICurve.Width
        {
            get { return Width; }
        }

        /// <inheritdoc/>
        string ICurve.ExpressionName
        {
            get { return ExpressionName; }
            set { ExpressionName = value; }
        }

        /// <inheritdoc/>
        IValue ICurve.DataSource
        {
            get { return DataSource; }
        }

        /// <inheritdoc/>
        string ICurve.DataSourceName
        {
            get { return DataSourceName; }
            set { DataSourceName = value; }
        }

        /// <inheritdoc/>
        event EventHandler ICurve.RepaintNeeded
        {
            // Forwards to the protected virtual event, so ICurve subscribers are called by
            // FireRepaintNeededEvent.
            add { RepaintNeeded += value; }
            remove { RepaintNeeded -= value; }
        }

        #endregion

        #region ICloneable Implementation

        /// <inheritdoc/>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion ICloneable Implementation

        #region INotifyPropertyChanged Implementation
        /// <inheritdoc/>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Subscribers are held by the helper, and the helper raises them when
            // FirePropertyChanged is called.
            add { notifyChangeHelper.PropertyChanged += value; }
            remove { notifyChangeHelper.PropertyChanged -= value; }
        }
        #endregion
        #region IParentContainer Implementation

        /// <inheritdoc/>
        object IParentContainer.Parent
        {
            get
            {
                TrendViewer parent = null;
                // The logical parent is the closest TrendViewer above the canvas, not the canvas
                // itself.
                parent = TrendViewerCanvasControl.FindAncestor<TrendViewer>();
                return parent;
            }
        }

        #endregion IParentContainer Implementation

        #region IDisplayName Implementation

        /// <inheritdoc/>
        string IDisplayName.DisplayName
        {
            get { return DisplayName; }
        }

        #endregion IDisplayName Implementation

        #region IDataConnection Implementation

        /// <inheritdoc/>
        string IDataConnection.DataItem
        {
            // Reports DataSourceName as the data item.
            get { return DataSourceName; }
            set { }
        }

        #endregion IDataConnection Implementation

        #region IExpressionName Implementation

        /// <inheritdoc/>
        string IExpressionName.ExpressionName
        {
            get { return ExpressionName; }
            set { ExpressionName = value; }
        }

        #endregion IExpressionName Implementation

        #region DataItem Logic

        /// <summary>
        /// Determines whether or not a DependencyProperty has a data item bound to it.
        /// </summary>
        /// <param name="dependencyObject">The object to check.</param>
        /// <param name="dependencyProperty">The property to check.</param>
        private bool HasDataConnection(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // Both a null and an empty bound name count as no connection.
            return !string.IsNullOrEmpty(GetBoundDataItemName(dependencyObject, dependencyProperty));
        }

        /// <summary>
        /// Gets the <see cref="IPropertyBinderWpf"/>.
        /// </summary>
        private IPropertyBinderWpf PropertyBinderWpfService
        {
            // The factory is queried again on every access. The as cast gives null when the binder
            // is not an IPropertyBinderWpf.
            get { return propertyBinderFactoryService.Value.GetPropertyBinder(this) as IPropertyBinderWpf; }
        }

        /// <summary>
        /// Sets a data item binding to a dependency property.
        /// </summary>
        /// <param name="dataConnection">The data connection (tag) to bind to.</param>
        /// <param name="dependencyObject">The object to access.</param>
        /// <param name="dependencyProperty">The dependency property to bind a data item to.</param>
        private void SetDataConnection(string dataConnection, DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // Without a WPF binder the call does nothing, so the connection is neither set nor
            // cleared.
            if (PropertyBinderWpfService == null)
            {
                return;
            }

            PropertyBinderWpfService.BindToDataItem(dependencyObject, dependencyProperty, dataConnection, null);
        }

        /// <summary>
        /// Gets the name of the bound data item for the specified dependency property.
        /// </summary>
        /// <param name="dependencyObject">The object to access.</param>
        /// <param name="dependencyProperty">The dependency property to bind a data item to.</param>
        private string GetBoundDataItemName(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            if (PropertyBinderWpfService == null)
            {
                // Without a binder, the bound name is reported as empty, so HasDataConnection
                // returns false.
                return String.Empty;
            }

            return PropertyBinderWpfService.GetBoundDataItemName(dependencyObject, dependencyProperty);
        }

        #endregion DataItem Logic

        #region Events

        /// <summary>
        /// Handles raising the RepaintNeeded event.
        /// </summary>
        private void FireRepaintNeededEvent()
        {
            // With no subscribers, nothing is raised.
            if (RepaintNeeded == null)
            {
                return;
            }

            RepaintNeeded(this, EventArgs.Empty);
        }

        /// <summary>
        /// An event that indicates a property change has occured and the curve is required to be repainted.
        /// </summary>
        protected virtual event EventHandler RepaintNeeded;

        #endregion Events
    }
}
