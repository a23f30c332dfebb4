/*
 * Draws one curve of a trend viewer as a step line. The value source is looked up by name through
 * the global reference service, each sample read from it is stored in a CurveLogic instance, and
 * CurveLogic supplies the pixel values used for drawing. Live updates call Update and then
 * DrawSample, which adds one step from the previous pixel value to the newest. ShowSegment checks
 * the viewer state, clips to the work area bitmap and redraws the whole stored history in batches.
 * Scale, visibility and expression changes are passed into CurveLogic and announced through
 * RepaintNeeded, and the explicit ICurve members forward to the class members.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using Core.Api.GlobalReference;
using Core.Api.Service;
using System.ComponentModel;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Drawing = System.Drawing;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Controls;
using Core.Controls.Api.Designer;
using System.Diagnostics;

namespace Peldevio.ApplicationFramework.Controls.Trend
{
    [ComponentSerializationWithoutSite]
    public class CurveCF : ShapeCF, ICurve, ICloneable
    {
        /// <summary>
        /// Default stroke width in pixels, shared by the constructor and the designer defaults of
        /// Thickness and StrokeThickness.
        /// </summary>
        private const int DefaultThickness = 2;
        /// <summary>
        /// Size of the point buffer in ShowWholeCurve; the batch loop stops two short of it because
        /// AddNewPoint can append two points for one sample.
        /// </summary>
        private const int MaxPointsBufferSize = 50;
        private IValue dataSource;

        private TrendViewerCF trendViewerCF;
        private readonly CurveLogic curveLogic;

        private bool visible = false;
        /// <summary>
        /// Pixel value of the last sample seen by DrawSample or ShowWholeCurve; int.MinValue means
        /// there is none, so no line starts from it.
        /// </summary>
        private int prevPixelValue = int.MinValue;
        private Drawing.Pen pen;
        private String expressionName;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        private string dataSourceName = string.Empty;
        private string pointsText;

        /// <summary>
        /// The scale limits are kept here even in design mode, but only reach curveLogic at run
        /// time.
        /// </summary>
        private double minimumCurveValue;
        private double maximumCurveValue;

        public CurveCF()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        /// <summary>
        /// The assignments below match the designer defaults declared on the overridden properties
        /// further down. ExpressionName reaches curveLogic because its field starts out null, and
        /// string.Empty differs from null.
        /// </summary>
        public CurveCF(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            Assert.IsNotNull(globalReferenceService, "Throw exception when globalReferenceService is Null.");

            this.curveLogic = new CurveLogic();
            this.globalReferenceService = globalReferenceService;
            this.Fill = null;
            this.prevPixelValue = Int32.MinValue;
            this.Name = string.Empty;
            this.DisplayName = string.Empty;
            this.ExpressionName = string.Empty;
            this.Stroke = new BrushCF(Drawing.Color.Red);
            this.StrokeThickness = DefaultThickness;
            this.Top = 0;
            this.visible = false;
            this.Left = 0;
        }

        public string DisplayName { get; set; }

        /// <summary>
        /// Reads the start color of the stroke brush; setting it replaces the stroke with a new
        /// brush of that color.
        /// </summary>
        public Drawing.Color Color
        {
            get { return Stroke.StartColor; }
            set
            {
                Stroke = new BrushCF(value);
            }
        }

        [PeldevioDefaultValue((double)DefaultThickness)]
        public double Thickness
        {
            get { return StrokeThickness; }
            // The value is truncated to an integer width, so 2.9 becomes 2.
            set
            {
                StrokeThickness = (int)value;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public double ValueScaleMaximum
        {
            get { return maximumCurveValue; }
            set
            {
                // Equal values return early, so a no-op assignment raises no repaint.
                if (maximumCurveValue == value)
                    return;

                maximumCurveValue = value;
                // In design mode only the field changes; curveLogic is not touched and
                // RepaintNeeded is not raised.
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    curveLogic.ValueScaleMaximum = maximumCurveValue;
                    InvalidateView();
                }
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public double ValueScaleMinimum
        {
            get { return minimumCurveValue; }
            set
            {
                if (minimumCurveValue == value)
                    return;

                minimumCurveValue = value;
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    curveLogic.ValueScaleMinimum = minimumCurveValue;
                    InvalidateView();
                }
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public TrendViewerCF TrendViewer
        {
            get { return trendViewerCF; }
            set
            {
                // The same viewer is also handed to curveLogic as its canvas, and
                // TrendViewerCanvas reads this same field.
                trendViewerCF = value;
                curveLogic.TrendViewerCanvas = trendViewerCF;
            }
        }

        [PeldevioDefaultValue(false)]
        public override bool Visible
        {
            get { return visible; }

            set
            {
                // A real change asks the viewer to refresh its curves and then raises
                // RepaintNeeded.
                if (visible != value)
                {
                    visible = value;

                    if (trendViewerCF != null)
                    {
                        ((ITrendViewerCF)trendViewerCF).UpdateCurves();
                    }

                    InvalidateView();
                }
            }
        }

        [PeldevioDefaultValue("")]
        public virtual String ExpressionName
        {
            get
            {
                return expressionName;
            }
            set
            {
                if ((expressionName != value))
                {
                    expressionName = value;
                    curveLogic.ExpressionName = value;
                }
            }
        }

        protected virtual IValue DataSource
        {
            get { return dataSource; }
            private set { dataSource = value; }
        }

        public virtual string DataSourceName
        {
            get { return dataSourceName; }
            set
            {
                // Each new name is resolved again through the lazily obtained service; a lookup
                // that yields null makes Update return false.
                if ((dataSourceName != value))
                {
                    dataSourceName = value;
                    DataSource = this.globalReferenceService.Value.GetObject<IValue>(dataSourceName);
                }
            }
        }

        /// <summary>
        /// Returns true only when a sample was stored and curveLogic holds at least two samples, so
        /// a segment can be drawn. It returns false without storing anything when the viewer's
        /// value scale has zero span, when there is no data source, or when the viewer is not
        /// initialized.
        /// </summary>
        protected virtual bool Update(DateTime dateTime)
        {
            if (TrendViewerCanvas.ValueScaleMinimum == TrendViewerCanvas.ValueScaleMaximum)
                return false;

            var value = DataSource;
            if (value == null)
                return false;

            if (!this.IsTrendViewerInitialized)
                return false;

            // The data source is read now and stamped with the caller's time, not a time taken
            // from the source.
            curveLogic.InsertDataSample(dateTime, DataSource.Value);

            if (curveLogic.CurveDataCount <= 1)
            {
                return false;
            }

            return true;
        }

        private bool IsTrendViewerInitialized
        {
            get { return this.TrendViewer != null && TrendViewer.Initialized; }
        }

        /// <summary>
        /// Created on first use from the current Color and StrokeThickness, then reused until
        /// Dispose releases it.
        /// </summary>
        private Drawing.Pen Pen
        {
            get
            {
                if (pen == null)
                {
                    pen = new Drawing.Pen(this.Color, this.StrokeThickness);
                }
                return pen;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string Points
        {
            get
            {
                return pointsText;
            }
            set
            {
                pointsText = value;
            }
        }

        /// <summary>
        /// Meant to follow a true result from Update. Example: previous pixel 40, latest 70,
        /// positions 100 to 104 draw a horizontal line at y=40 from x=100 to 104, then a vertical
        /// line at x=104 from 40 to 70.
        /// </summary>
        protected virtual void DrawSample(int firstTimePosition, int lastTimePosition)
        {
            CurveData curveDataValue = curveLogic.GetLatestCurveData();

            var curveValue = curveDataValue.PixelValue;
            if (Visible && this.prevPixelValue != Int32.MinValue && curveValue != Int32.MinValue)
            {
                DrawLines(firstTimePosition, lastTimePosition, prevPixelValue, curveValue);
            }

            // Stored even when the curve is hidden or the value is the sentinel, so the next
            // sample starts from this one.
            this.prevPixelValue = curveValue;
        }

        /// <summary>
        /// Draws a step: first horizontal at the start value, then vertical at the end position,
        /// which is skipped when both values are equal.
        /// </summary>
        private void DrawLines(int startTimePosition, int endTimePosition, int startPixelValueValue, int endPixelValue)
        {
            this.TrendViewer.WorkAreaGraphics.DrawLine(this.Pen, startTimePosition, startPixelValueValue, endTimePosition, startPixelValueValue);

            if (startPixelValueValue != endPixelValue)
                this.TrendViewer.WorkAreaGraphics.DrawLine(this.Pen, endTimePosition, startPixelValueValue, endTimePosition, endPixelValue);
        }

        /// <summary>
        /// Rebuilds the curve from all stored samples as polylines of at most 49 points. A sample
        /// whose value is not good ends a polyline, so the curve shows a gap there.
        /// </summary>
        private void ShowWholeCurve()
        {
            DateTime startTime = DateTime.FromOADate(TrendViewer.TimeScaleMinimum);
            long startTimePositionInCount = startTime.Ticks;
            DateTime endTime = DateTime.FromOADate(TrendViewer.TimeScaleMaximum);
            long endTimePositionInCount = endTime.Ticks;
            // Width divided by the tick span of the time scale. Example: Width 600 over a 10
            // minute span of 6,000,000,000 ticks gives 1e-7 per tick.
            double tickPerPixel = (double)Width / (endTimePositionInCount - startTimePositionInCount);

            // Iterates a snapshot, so samples stored during drawing do not shift the indices.
            var curveDataClone = curveLogic.GetCurveDataListClone();
            Drawing.Point[] points = new Drawing.Point[MaxPointsBufferSize];
            // Reset so the first stored sample is not compared with the last live sample.
            this.prevPixelValue = int.MinValue;
            var index = 0;
            while (index < curveDataClone.Count)
            {
                var numberOfPoints = 0;
                int pixelValue = int.MinValue;
                while (numberOfPoints < MaxPointsBufferSize - 2 && index < curveDataClone.Count)
                {
                    var curveData = curveDataClone[index];
                    pixelValue = curveData.PixelValue;
                    DateTime time = curveData.Time;
                    ++index;

                    // Ignored samples are consumed without updating prevPixelValue.
                    if (this.curveLogic.ShouldValueBeIgnored(pixelValue, this.prevPixelValue))
                        continue;

                    this.prevPixelValue = pixelValue;
                    // The bad sample is consumed and ends this batch; the next batch starts from
                    // the following sample.
                    if (this.curveLogic.IsValueGood(pixelValue) == false)
                        break;

                    int timePosition = TrendViewerLogic.CalculateTimePosition(time, tickPerPixel, endTimePositionInCount, Width);
                    AddNewPoint(points, ref numberOfPoints, pixelValue, timePosition);
                }

                // A batch with zero or one point draws nothing, and its samples stay consumed.
                if (numberOfPoints > 1)
                {
                    DrawPoints(points, numberOfPoints);
                    // Steps back one sample so the last good point of this batch also starts the
                    // next one and the polylines join. A drawn batch has used at least two
                    // samples, so the loop still advances.
                    UpdateIndex(ref index, pixelValue, curveDataClone.Count);
                }
            }
        }

        /// <summary>
        /// Builds a step shape. With points [(10,50)], value 80 at x=20 appends (20,50) and
        /// (20,80). When the last two points already share the new value, only the last point's X
        /// moves, so a flat run stays two points long.
        /// </summary>
        private void AddNewPoint(Drawing.Point[] points, ref int numberOfPoints, int pixelValue, int timePosition)
        {
            int prevPixelValue;
            if (!IsPrevPixelValueTheSame(points, numberOfPoints, pixelValue))
            {
                if (numberOfPoints > 0)
                {
                    prevPixelValue = points[numberOfPoints - 1].Y;
                    points[numberOfPoints].X = timePosition;
                    points[numberOfPoints].Y = prevPixelValue;
                    ++numberOfPoints;
                }
            }
            else
            {
                points[numberOfPoints - 1].X = timePosition;
                return;
            }

            points[numberOfPoints].X = timePosition;
            points[numberOfPoints].Y = pixelValue;
            ++numberOfPoints;
        }

        /// <summary>
        /// Steps back only when the last sample read was good and samples remain; after a break on
        /// a bad value the index is left alone.
        /// </summary>
        private void UpdateIndex(ref int index, int pixelValue, int curveDataCount)
        {
            if (!IsValueValid(index, pixelValue, curveDataCount))
                return;
            
            index--;
        }

        private bool IsValueValid(int index, int pixelValue, int curveDataCount)
        {
            return (curveLogic.IsValueGood(pixelValue) && index < curveDataCount);
        }

        /// <summary>
        /// DrawLines takes the whole array, so only the filled prefix is copied to keep stale
        /// entries out of the drawing.
        /// </summary>
        private void DrawPoints(Drawing.Point[] points, int numberOfPoints)
        {
            var newPoints = new Drawing.Point[numberOfPoints];
            Array.Copy(points, 0, newPoints, 0, numberOfPoints);
            this.TrendViewer.WorkAreaGraphics.DrawLines(this.Pen, newPoints);
        }

        /// <summary>
        /// The loop body runs at most once: fewer than two points gives false, otherwise true only
        /// when both of the last two points have the given Y.
        /// </summary>
        private bool IsPrevPixelValueTheSame(Drawing.Point[] points, int numberOfPoints, int pixelValue)
        {
            int i = numberOfPoints;
            const int Index = 2;
            while (i >= Index)
            {
                if (points[numberOfPoints - Index].Y != pixelValue)
                {
                    return false;
                }

                if (points[numberOfPoints - 1].Y != pixelValue)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares curveLogic, the cached pen,
        /// the trend viewer, the data source and the RepaintNeeded subscribers.
        /// </summary>
        protected virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// An empty list changes nothing; otherwise the history is loaded into curveLogic and
        /// redrawn once at least two samples exist.
        /// </summary>
        protected virtual void UpdateWithHistoricalData(IList<ILogData> logDataList, DateTime endTime)
        {
            if (logDataList.Count == 0)
                return;

            curveLogic.UpdateWithHistoricalData(logDataList, endTime);
            if (curveLogic.CurveDataCount <= 1)
                return;

            ShowSegment();
        }

        protected virtual object GetCurveValueAtTime(DateTime time)
        {
            return curveLogic.GetCurveValueAtTime(time);
        }

        /// <summary>
        /// Each guard returns before drawing, and the viewer-related ones log why: no viewer or a
        /// disposing one, a hidden curve, a zero-span value scale, missing work area graphics or
        /// bitmap, or no samples.
        /// </summary>
        public void ShowSegment()
        {
            var trendViewer = TrendViewer;
            if (trendViewer == null || TrendViewer.IsDisposing)
            {
                LOG.Debug(string.Format(PeldevioApplicationFrameworkItem.Control_Curve_TrendViewer_Trace));
                return;
            }
            if (Visible == false)
                return;

            if (TrendViewerCanvas.ValueScaleMaximum == TrendViewerCanvas.ValueScaleMinimum)
            {
                LOG.Debug(string.Format(PeldevioApplicationFrameworkItem.TrendViewer_Error_Invalid));
                return;
            }

            if (this.TrendViewer.WorkAreaGraphics == null)
            {
                LOG.Debug(string.Format(PeldevioApplicationFrameworkItem.TrendViewer_WorkAreaGraphics_Trace));
                return;
            }

            if (this.TrendViewer.WorkAreaBitmap == null)
            {
                LOG.Debug(string.Format(PeldevioApplicationFrameworkItem.TrendViewer_WorkAreaBitmap_Trace));
                return;
            }

            if (curveLogic.CurveDataCount < 1)
                return;

            // Clips to the full work area bitmap, so drawing covers the whole area and never goes
            // past its edges.
            this.TrendViewer.WorkAreaGraphics.Clip = new Drawing.Region(new Drawing.Rectangle(0, 0,
                this.TrendViewer.WorkAreaBitmap.Width,
                this.TrendViewer.WorkAreaBitmap.Height));
            ShowWholeCurve();
        }

        private CurveLogic CurveLogicInstance
        {
            get { return curveLogic; }
        }

        private ITrendViewerCanvas TrendViewerCanvas
        {
            get { return trendViewerCF; }
        }

        protected virtual string ValueScaleMinimumDataConnection
        {
            get { return GetBoundDataItemName(PeldevioApplicationFrameworkItem.Control_Curve_Properties_ValueScaleMinimum); }
        }

        protected virtual string ValueScaleMaximumDataConnection
        {
            get { return GetBoundDataItemName(PeldevioApplicationFrameworkItem.Control_Curve_Properties_ValueScaleMaximum); }
        }

        private bool IsDataBindingExist(string property)
        {
            return !string.IsNullOrEmpty(GetBoundDataItemName(property));
        }

        /// <summary>
        /// Returns null when this control has no property binder, which IsDataBindingExist treats
        /// as not bound.
        /// </summary>
        private string GetBoundDataItemName(String property)
        {
            var propertyBinder = PropertyBinderFactoryCF.GetPropertyBinder(this);
            if (propertyBinder == null)
                return null;
            return propertyBinder.GetBoundDataItemName(this, property);
        }

        /// <summary>
        /// Raised through InvalidateView when scale or visibility changes; ICurve exposes it
        /// explicitly.
        /// </summary>
        protected virtual event EventHandler RepaintNeeded;

        private void InvalidateView()
        {
            // With no subscribers there is nothing to notify.
            if (RepaintNeeded == null) 
                return;

            RepaintNeeded(this, EventArgs.Empty);
        }

        /// <summary>
        /// The pen is released only on explicit disposal and the field is cleared, so a later Pen
        /// access would create a new one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && pen != null)
            {
                this.pen.Dispose();
                pen = null;
            }

            base.Dispose(disposing);
        }

        #region inherited properties with hidden designer properties

        /// <summary>
        /// These members only forward to the base class so designer default values can be attached
        /// that match the constructor.
        /// </summary>
        [PeldevioDefaultValue(DefaultThickness)]
        public override int StrokeThickness
        {
            get { return base.StrokeThickness; }
            set { base.StrokeThickness = value; }
        }

        [PeldevioDefaultValue(0)]
        public override int Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }

        [PeldevioDefaultValue(0)]
        public override int Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }

        [PeldevioDefaultValue((string)null)]
        public override BrushCF Fill
        {
            get { return base.Fill; }
            set { base.Fill = value; }
        }

        /// <summary>
        /// Paired with the red stroke brush set in the constructor.
        /// </summary>
        [PeldevioDefaultValue(typeof(BrushCF), "Color [Red];Color [Empty];None")]
        public override BrushCF Stroke
        {
            get { return base.Stroke; }
            set { base.Stroke = value; }
        }

        /// <summary>
        /// Declared without override, so it hides the base Name instead of overriding it, and
        /// forwards both ways.
        /// </summary>
        [PeldevioDefaultValue("")]
        public string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        #endregion inherited properties with hidden designer properties

        #region Explicit Interface Implementations

        #region ICurve Members

        string ICurve.DisplayName
        {
            [DebuggerStepThrough]
            get { return DisplayName; }
            [DebuggerStepThrough]
            set { DisplayName = value; }
        }

        Drawing.Color ICurve.Color
        {
            [DebuggerStepThrough]
            get { return Color; }
            [DebuggerStepThrough]
            set { Color = value; }
        }

        double ICurve.Thickness
        {
            [DebuggerStepThrough]
            get { return Thickness; }
            [DebuggerStepThrough]
            set { Thickness = value; }
        }

        /// <summary>
        /// The data connection names are only reported from the bindings; setting them through
        /// ICurve always throws.
        /// </summary>
        String ICurve.ValueScaleMinimumDataConnection
        {
            get { return ValueScaleMinimumDataConnection; }
            set { throw new Exception(PeldevioApplicationFrameworkItem.Control_Curve_NotSupportSetValueScaleMinimumDataConnection); }
        }

        String ICurve.ValueScaleMaximumDataConnection
        {
            get { return ValueScaleMaximumDataConnection; }
            set { throw new Exception(PeldevioApplicationFrameworkItem.Control_Curve_NotSupportSetValueScaleMaximumDataConnection); }
        }

        double ICurve.ValueScaleMaximum
        {
            get { return ValueScaleMaximum; }
            set
            {
                // While the maximum is data-bound, writes through ICurve are dropped so the
                // binding stays the source of the value.
                if (IsDataBindingExist(PeldevioApplicationFrameworkItem.Control_Curve_Properties_ValueScaleMaximum))
                    return;

                ValueScaleMaximum = value;
            }
        }

        double ICurve.ValueScaleMinimum
        {
            get { return ValueScaleMinimum; }
            set
            {
                // Same rule as the maximum: a bound minimum ignores writes through ICurve.
                if (IsDataBindingExist(PeldevioApplicationFrameworkItem.Control_Curve_Properties_ValueScaleMinimum))
                    return;

                ValueScaleMinimum = value;
            }
        }

        bool ICurve.IsVisible
        {
            [DebuggerStepThrough]
            get { return Visible; }
            [DebuggerStepThrough]
            set { Visible = value; }
        }

        [DebuggerStepThrough]
        bool ICurve.Update(DateTime arg)
        {
            return Update(arg);
        }

        [DebuggerStepThrough]
        void ICurve.UpdateWithHistoricalData(IList<ILogData> logDataList, DateTime endTime)
        {
            UpdateWithHistoricalData(logDataList, endTime);
        }

        [DebuggerStepThrough]
        object ICurve.GetCurveValueAtTime(DateTime time)
        {
            return GetCurveValueAtTime(time);
        }

        [DebuggerStepThrough]
        void ICurve.DrawSample(int startTime, int endTime)
        {
            DrawSample(startTime, endTime);
        }

        /// <summary>
        /// Read-only through ICurve; it returns the shape's Width as a double.
        /// </summary>
        double ICurve.Width
        {
            [DebuggerStepThrough]
            get { return Width; }
        }

        string ICurve.ExpressionName
        {
            [DebuggerStepThrough]
            get { return ExpressionName; }
            [DebuggerStepThrough]
            set { ExpressionName = value; }
        }

        /// <summary>
        /// Exposes only the resolved source; ICurve callers change it through DataSourceName.
        /// </summary>
        IValue ICurve.DataSource
        {
            [DebuggerStepThrough]
            get { return DataSource; }
        }

        string ICurve.DataSourceName
        {
            [DebuggerStepThrough]
            get { return DataSourceName; }
            [DebuggerStepThrough]
            set { DataSourceName = value; }
        }

        #endregion

        #region ICloneable Members

        [DebuggerStepThrough]
        Object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region ICurve Members

        /// <summary>
        /// Subscriptions through ICurve go to the class's own RepaintNeeded event, the one
        /// InvalidateView raises.
        /// </summary>
        event EventHandler ICurve.RepaintNeeded
        {
            [DebuggerStepThrough]
            add { RepaintNeeded += value; }
            [DebuggerStepThrough]
            remove { RepaintNeeded -= value; }
        }

        #endregion

        #endregion Explicit Interface Implementations

        /// <summary>
        /// Logger for the diagnostic messages ShowSegment writes before leaving without drawing.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger(typeof(CurveCF));
    }
}
