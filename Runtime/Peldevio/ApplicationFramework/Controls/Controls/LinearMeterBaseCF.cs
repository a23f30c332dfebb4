/*
 * Provides an abstract base for linear meter controls. It keeps a value clamped to a
 * Minimum–Maximum range and an indicator colour with its brush, and draws tick and label scales
 * onto an OffscreenGraphics in horizontal or vertical orientation. Writes to Value go through
 * UpdateEditValue, which stores into either the key-panel edit value or the base value, then
 * raises both value-changed events and may repaint through RefreshScreen. DrawScaleWithText is the
 * drawing entry point: it checks visibility and a cached binding test, then calls tick and text
 * helpers that each take ThicknessCF margins. A margin whose IsNaN is true turns its part of the
 * scale off.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Peldevio.ApplicationFramework.Common.Exceptions;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.Graphics.Logic;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Script;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.DataSource;
    using Peldevio.ApplicationFramework.Common.Graphics;
    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api.Designer;


    #endregion

    /// <summary>
    /// Derived meters provide the indicator drawing and can override SliderIsDragging and
    /// RefreshScreen. This class supplies range handling, change notification and scale drawing.
    /// </summary>
    [ScriptAdapter(typeof(LinearMeterBaseCFAdapter))]
    public abstract class LinearMeterBaseCF : ScaleDynamicsBaseCF, Peldevio.ApplicationFramework.Interfaces.IInternalValue
    {
        #region public Properties

        /// <summary>
        /// The explicit interface event has its own delegate field, separate from the public
        /// ValueChanged event. FireValueChanged raises both, the interface event first.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> Peldevio.ApplicationFramework.Interfaces.IInternalValue.InternalValueChanged
        {
            add { valueChangedEvent += value; }
            remove { valueChangedEvent -= value; }
        }


        public event EventHandler ValueChanged
        {
            add { valueChanged += value; }
            remove { valueChanged -= value; }
        }

        /// <summary>
        /// The brush is created lazily from IndicatorColor.StartColor on first read. The
        /// IndicatorColor setter keeps its colour in step afterwards.
        /// </summary>
        public System.Drawing.SolidBrush IndicatorBrush
        {
            get
            {
                if (indicatorBrush == null)
                    indicatorBrush = new SolidBrush(this.IndicatorColor.StartColor);
                return indicatorBrush;
            }
        }

        public BrushCF IndicatorColor
        {
            get { return indicatorColor; }
            set
            {
                // Assigning the same instance returns early, so it neither recolours the brush nor
                // invalidates.
                if (indicatorColor == value) return;
                indicatorColor = value;
                // Reading IndicatorBrush here creates the brush if it does not exist yet. Its
                // colour then follows StartColor of the new BrushCF.
                this.IndicatorBrush.Color = value.StartColor;
                Invalidate();
            }
        }

        public OrientationCF Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        /// <summary>
        /// Returns false by default. An override that returns true makes UpdateEditValue ignore
        /// incoming values while a drag is in progress.
        /// </summary>
        protected virtual bool SliderIsDragging { get { return false; } }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override double Value
        {
            // The value comes from KeyPanelEditValue while the key panel is editing, otherwise
            // from the base value. It is then clamped to the range; for example, with Minimum 0
            // and Maximum 100, a stored 120 reads as 100 and -5 reads as 0.
            get
            {
                double value;

                if (KeyPanelInEditMode) value = KeyPanelEditValue;
                else value = base.Value;

                if (value > this.Maximum)
                    return Maximum;
                if (value < this.Minimum)
                    return Minimum;

                return value;
            }
            // The setter does not clamp. Clamping happens only when the value is read back.
            set { UpdateEditValue(value); }
        }

        /// <summary>
        /// Writes to whichever store is active, the key-panel edit value or base.Value. It returns
        /// without raising events when the new value equals the current one or a drag is in
        /// progress, so listeners see only real changes.
        /// </summary>
        protected void UpdateEditValue(double value)
        {
            double currentValue;

            if (KeyPanelInEditMode)
            {
                currentValue = KeyPanelEditValue;
                if (currentValue == value || SliderIsDragging)
                    return;
                KeyPanelEditValue = value;
            }
            else
            {
                if (this.m_Value == value || SliderIsDragging)
                    return;
                base.Value = value;
            }

            // Events fire before the repaint, so handlers run before the control is redrawn.
            FireValueChanged();
            if (InvalidateAtValueChanged)
                RefreshScreen();
        }

        /// <summary>
        /// When false, value changes raise events but do not repaint the control.
        /// </summary>
        public bool InvalidateAtValueChanged
        {
            get { return invalidateAtValueChanged; }
            set { invalidateAtValueChanged = value; }
        }






        public int MajorTickCount
        {
            get { return majorTickCount; }
            set
            {
                // Clamps the count to 2..80. The lower bound keeps MajorTickCount - 1, the divisor
                // in every step calculation, at least 1. Setting 1 gives 2, and setting 100 gives
                // 80.
                if (value < 2)
                    majorTickCount = 2;
                else if (value > 80)
                    majorTickCount = 80;
                else
                    majorTickCount = value;

                RefreshScreen();
            }
        }

        public int MinorTickCount
        {
            get { return minorTickCount; }
            set
            {
                // Clamps the count to 0..50. With 0, the minor step equals the major step and the
                // inner tick loops draw nothing.
                if (value < 0)
                    minorTickCount = 0;
                else if (value > 50)
                    minorTickCount = 50;
                else
                    minorTickCount = value;

                RefreshScreen();
            }
        }

        public double Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                // Pulls the stored value into the new range by writing m_Value directly, so no
                // value-changed event is raised.
                if (Value < Minimum)
                    this.m_Value = Minimum;

                RefreshScreen();
            }
        }

        public double Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;

                // Mirrors the Minimum setter: the stored value is written directly without raising
                // the change events.
                if (Value > Maximum)
                    this.m_Value = Maximum;

                RefreshScreen();
            }
        }

        /// <summary>
        /// The margin setters raise PropertyChanged but, unlike the tick count and range setters,
        /// do not call RefreshScreen.
        /// </summary>
        public ThicknessCF TextScaleMargin
        {
            get { return textScaleMargin; }
            set
            {
                textScaleMargin = value;
                FirePropertyChanged("TextScaleMargin");
            }
        }

        public ThicknessCF MajorScaleMarginFirst
        {
            get { return majorScaleMarginFirst; }
            set
            {
                majorScaleMarginFirst = value;
                FirePropertyChanged("MajorScaleMarginFirst");
            }
        }

        public ThicknessCF MajorScaleMarginSecond
        {
            get { return majorScaleMarginSecond; }
            set
            {
                majorScaleMarginSecond = value;
                FirePropertyChanged("MajorScaleMarginSecond");
            }
        }

        public ThicknessCF MinorScaleMarginFirst
        {
            get { return minorScaleMarginFirst; }
            set
            {
                minorScaleMarginFirst = value;
                FirePropertyChanged("MinorScaleMarginFirst");
            }
        }

        public ThicknessCF MinorScaleMarginSecond
        {
            get { return minorScaleMarginSecond; }
            set
            {
                minorScaleMarginSecond = value;
                FirePropertyChanged("MinorScaleMarginSecond");
            }
        }

        #endregion

        #region internal Properties

        /// <summary>
        /// Write-only setter for derived classes. It clamps into [Minimum, Maximum] before storing
        /// to m_Value. Unlike UpdateEditValue, it skips the equality and drag checks and always
        /// raises PropertyChanged("Value") and both value-changed events.
        /// </summary>
        protected double ProtectedValue
        {
            set
            {
                if (value > this.Maximum)
                    this.m_Value = Maximum;
                else if (value < this.Minimum)
                    this.m_Value = Minimum;
                else
                    this.m_Value = value;

                FirePropertyChanged("Value");
                FireValueChanged();

                if (InvalidateAtValueChanged)
                    RefreshScreen();
            }
        }

        #endregion

        #region private Members

        /// <summary>
        /// Property names passed to the property binder to find out whether the range or tick
        /// counts are data-bound.
        /// </summary>
        private const string MAXIMUM = "Maximum";
        private const string MINIMUM = "Minimum";
        private const string MAJORTICKCOUNT = "MajorTickCount";
        private const string MINORTICKCOUNT = "MinorTickCount";

        private EventHandler<ValueChangedEventArgs> valueChangedEvent;
        private EventHandler valueChanged;

        /// <summary>
        /// Computes hasValueBindingCore once and caches it in two fields. Bindings that appear
        /// after the first check are not seen.
        /// </summary>
        private bool hasValueBinding
        {
            get
            {
                if (hasValueBindingChecked)
                    return hasValueBindingResult;

                hasValueBindingResult = hasValueBindingCore();
                hasValueBindingChecked = true;
                return hasValueBindingResult;
            }
        }
        #endregion

        #region public Methods

        public LinearMeterBaseCF()
            : base()
        {
            // Minimum is assigned before Maximum. Each setter compares the current value against
            // the range and calls RefreshScreen, which does nothing until the control has an owner
            // form.
            orientation = OrientationCF.Horizontal;
            this.Minimum = 0;
            this.Maximum = 100;
            // Setting this property creates the indicator brush as a side effect, through the
            // IndicatorBrush getter.
            this.IndicatorColor = new BrushCF(Color.Black, Color.Black, Peldevio.ApplicationFramework.Interfaces.FillDirection.BottomToTop);
            this.InvalidateAtValueChanged = true;
        }
        #endregion

        #region protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both the lazily created brush and the indicator BrushCF are released here and
                // set to null. An IndicatorColor assigned from outside is therefore disposed
                // together with the control.
                if (this.indicatorBrush != null)
                {
                    this.indicatorBrush.DisposeDisposable();
                    this.indicatorBrush = null;
                }

                if (indicatorColor != null)
                {
                    indicatorColor.DisposeDisposable();
                    indicatorColor = null;
                }
            }

            base.Dispose(disposing);
        }

        protected virtual void DrawScaleWithText(OffscreenGraphics g)
        {
            // Scales are drawn only when ScaleVisible is set and at least one of Maximum, Minimum,
            // MajorTickCount or MinorTickCount has a binding.
            if (!this.ScaleVisible || !hasValueBinding)
                return;

            bool drawBehind = true;

            // Horizontal layout draws two tick rows and a single label row. The labels follow
            // MajorScaleMarginFirst, or MajorScaleMarginSecond when the first is NaN, so at most
            // one label row appears.
            if (this.Orientation == OrientationCF.Horizontal)
            {
                DrawHorizontalTickScale(g, MajorScaleMarginFirst, MinorScaleMarginFirst);
                DrawHorizontalTickScale(g, MajorScaleMarginSecond, MinorScaleMarginSecond);
                DrawHorizontalTextScale(g, MajorScaleMarginFirst, TextScaleMargin);

                if (MajorScaleMarginFirst.IsNaN)
                    DrawHorizontalTextScale(g, MajorScaleMarginSecond, TextScaleMargin);
            }
            else
            {
                DrawVerticalTextScale(g, TextScaleMargin);
                // The first margin pair is drawn left-aligned and the second right-aligned,
                // because the comparisons yield false and then true.
                DrawVerticalTickScale(g, MajorScaleMarginFirst, MinorScaleMarginFirst, drawBehind == false);
                DrawVerticalTickScale(g, MajorScaleMarginSecond, MinorScaleMarginSecond, drawBehind == true);
            }
        }

        protected void DrawVerticalTextScale(OffscreenGraphics g, ThicknessCF margin)
        {
            // Labels are centred horizontally in the area left after the side margins and run from
            // Minimum at the bottom edge up to Maximum.
            if (margin.IsNaN) return;

            double width = this.Width - (margin.Left + margin.Right);
            if (width <= 0) return;

            double space = this.Height - (margin.Bottom + margin.Top);
            if (space <= 0) return;

            // Positions include the control's Left and Top, so the text is placed in the same
            // coordinate space as the tick helpers use.
            double centerX = this.Left + margin.Left + width / 2;
            double posY =
                this.Top + (this.Height - margin.Bottom);

            double value = this.Minimum;
            // The "0.##" format drops trailing zeros and keeps at most two decimals; for example,
            // 33.333 becomes "33.33" and 25.0 becomes "25".
            string text = value.ToString("0.##");
            SizeF size = TextMeasurementHelper.MeasureString(text, this.Font);
            // The vertical centring offset comes from the first label's height and is reused for
            // every label. Only the width is measured again per label.
            float yoffset = size.Height / 2;
            float xoffset = size.Width / 2;

            g.DrawString(text, this.Font, this.ForegroundBrush, (float)(centerX - xoffset), (float)(posY - yoffset));

            double oneStep = space / (this.MajorTickCount - 1);
            // Pixel and value steps share the same divisor. With Minimum 0, Maximum 100 and
            // MajorTickCount 5, the labels are 0, 25, 50, 75 and 100, spaced a quarter of the
            // usable height apart.
            double valueStep = (this.Maximum - this.Minimum) / (this.MajorTickCount - 1);

            for (int count = 1; count < this.MajorTickCount; count++)
            {
                posY -= oneStep;
                value += valueStep;

                text = value.ToString("0.##");
                size = TextMeasurementHelper.MeasureString(text, this.Font);
                xoffset = size.Width / 2;

                g.DrawString(text, this.Font, this.ForegroundBrush, (float)(centerX - xoffset), (float)(posY - yoffset));
            }
        }

        protected void DrawHorizontalTextScale(OffscreenGraphics g, ThicknessCF majorScaleMargin, ThicknessCF textScaleMargin)
        {
            // Each label is centred on its major tick x position, starting at the left major
            // margin. All labels share the row at Top plus textScaleMargin.Top.
            if (majorScaleMargin.IsNaN) return;

            double space = this.Width - (majorScaleMargin.Left + majorScaleMargin.Right);
            if (space <= 0) return;

            double posX = Left + majorScaleMargin.Left;

            double posY = Top + textScaleMargin.Top;

            double oneStep = space / (this.MajorTickCount - 1);

            double value = Minimum;
            string text = value.ToString("0.##");
            SizeF size = TextMeasurementHelper.MeasureString(text, this.Font);
            float xoffset = size.Width / 2;

            g.DrawString(text, this.Font, this.ForegroundBrush, (float)(posX - xoffset), (float)posY);

            // The value increases by the same span on every step, so floating-point rounding can
            // accumulate before formatting.
            double span = (Maximum - Minimum) / (MajorTickCount - 1);

            for (int count = 1; count < MajorTickCount; count++)
            {
                posX += oneStep;
                value += span;

                text = value.ToString("0.##");
                size = TextMeasurementHelper.MeasureString(text, this.Font);
                xoffset = size.Width / 2;

                g.DrawString(text, this.Font, this.ForegroundBrush, (float)(posX - xoffset), (float)posY);
            }
        }

        protected void DrawVerticalTickScale(OffscreenGraphics g, ThicknessCF majorMargin, ThicknessCF minorMargin, bool rightAlignment)
        {
            // Either margin being NaN disables this tick column. Any non-positive extent derived
            // from the margins also returns without drawing.
            if (majorMargin.IsNaN || minorMargin.IsNaN) return;

            int majorMarkerWidth = 2;

            double width = this.Width - (majorMargin.Left + majorMargin.Right);
            if (width <= 0) return;

            double space = this.Height - (majorMargin.Bottom + majorMargin.Top);
            if (space <= 0) return;

            double lineWidth = this.Width - (minorMargin.Left + minorMargin.Right);
            if (lineWidth <= 0) return;

            double lineHeight = this.Height - (minorMargin.Bottom + minorMargin.Top);
            if (lineHeight <= 0) return;

            double majorPosX = 0;
            double minorPosX = 0;

            // For right alignment the anchor is the right margin edge. The tick's left x is then
            // moved left by its width so that the tick ends at the right margin.
            if (rightAlignment)
            {
                majorPosX = this.Left + (this.Width - majorMargin.Right);
                minorPosX = this.Left + (this.Width - minorMargin.Right);
            }
            else
            {
                majorPosX = this.Left + majorMargin.Left;
                minorPosX = this.Left + minorMargin.Left;
            }

            double posY =
                        this.Top + (this.Height - majorMargin.Bottom);

            int xOfMajorTick = (int)majorPosX;
            int xOfMinorTick = (int)minorPosX;

            if (rightAlignment)
            {
                xOfMajorTick -= (int)width;
                xOfMinorTick -= (int)lineWidth;
            }

            // Example: a usable height of 200 with MajorTickCount 5 gives a step of 50. With
            // MinorTickCount 4, the minor step is 10, so minor ticks sit 10, 20, 30 and 40 pixels
            // above each major tick.
            double oneStep = space / (this.MajorTickCount - 1);

            double oneMinorStep = oneStep / (this.MinorTickCount + 1);

            double line;
            int count = 0;
            int countMinor;

            // Major ticks are 2 px high bars and minor ticks are 1 px high. Drawing runs from the
            // bottom upward, and positions are truncated to int.
            for (; count < this.MajorTickCount; count++)
            {
                g.FillRectangle(
                    this.ScaleColorBrush,
                    xOfMajorTick, (int)posY,
                    (int)width, majorMarkerWidth);

                // Stops after the top major tick so no minor ticks are drawn beyond it.
                if (count == this.MajorTickCount - 1)
                    break;

                line = posY;
                for (countMinor = 0; countMinor < this.MinorTickCount; countMinor++)
                {
                    line -= oneMinorStep;

                    g.FillRectangle(
                    this.ScaleColorBrush,
                    xOfMinorTick, (int)line,
                    (int)lineWidth, 1);
                }

                posY -= oneStep;
            }
        }

        /// <summary>
        /// Horizontal counterpart of the vertical tick drawing. Major ticks are 2 px wide bars
        /// spanning the major margin height, and minor ticks are 1 px wide bars at the minor margin
        /// top. The ticks advance left to right from the left major margin.
        /// </summary>
        protected void DrawHorizontalTickScale(OffscreenGraphics g, ThicknessCF majorMargin, ThicknessCF minorMargin)
        {
            if (majorMargin.IsNaN || minorMargin.IsNaN) return;

            int majorMarkerHeight = 2;

            double width = this.Width - (majorMargin.Left + majorMargin.Right);
            if (width <= 0) return;

            double height = this.Height - (majorMargin.Bottom + majorMargin.Top);
            if (height <= 0) return;

            double lineHeight = Height - (minorMargin.Bottom + minorMargin.Top);
            if (lineHeight <= 0) return;

            double lineWidth = Width - (minorMargin.Left + minorMargin.Right);
            if (lineWidth <= 0) return;

            double posX = this.Left + majorMargin.Left;

            double minorPosY = this.Top + minorMargin.Top;

            double posY =
                this.Top + majorMargin.Top;

            // Only the major margin width sets the tick spacing. The minor margin left and right
            // values are checked for a positive extent but do not move the ticks.
            double space = width;

            double oneStep = space / (this.MajorTickCount - 1);

            double oneMinorStep = oneStep / (this.MinorTickCount + 1);

            double line;

            int count = 0;
            int countMinor;

            for (; count < this.MajorTickCount; count++)
            {
                g.FillRectangle(
                    this.ScaleColorBrush,
                    (int)posX, (int)posY,
                    majorMarkerHeight, (int)height);

                // As in the vertical case, the loop stops after the last major tick so no minor
                // ticks fall past the right end.
                if (count == this.MajorTickCount - 1)
                    break;

                line = posX;
                for (countMinor = 0; countMinor < this.MinorTickCount; countMinor++)
                {
                    line += oneMinorStep;

                    g.FillRectangle(
                    this.ScaleColorBrush,
                    (int)line, (int)minorPosY,
                    1, (int)lineHeight);
                }

                posX += oneStep;
            }
        }
        #endregion


        #region Private Members
        private int majorTickCount;
        private int minorTickCount;
        SolidBrush indicatorBrush;
        private BrushCF indicatorColor;
        private OrientationCF orientation;
        private double minimum = 0;
        private double maximum = 0.0;
        private bool invalidateAtValueChanged;
        private ThicknessCF textScaleMargin;
        private ThicknessCF majorScaleMarginFirst;
        private ThicknessCF majorScaleMarginSecond;
        private ThicknessCF minorScaleMarginFirst;
        private ThicknessCF minorScaleMarginSecond;
        private bool hasValueBindingResult;
        private bool hasValueBindingChecked;

        /// <summary>
        /// Returns false when the factory supplies no property binder. Otherwise it returns true if
        /// any one of the four named properties has a binding.
        /// </summary>
        private bool hasValueBindingCore()
        {
            IPropertyBinder propertyBinder = PropertyBinderFactoryCF.GetPropertyBinder(this);
            if (propertyBinder == null)
                return false;

            if ((propertyBinder.GetBinding(this, MAXIMUM) != null) ||
                (propertyBinder.GetBinding(this, MINIMUM) != null) ||
                (propertyBinder.GetBinding(this, MAJORTICKCOUNT) != null) ||
                (propertyBinder.GetBinding(this, MINORTICKCOUNT) != null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both events carry the stored m_Value, not the key-panel edit value. Handlers are called
        /// only when at least one handler is attached.
        /// </summary>
        private void FireValueChanged()
        {
            if (this.valueChangedEvent != null)
                valueChangedEvent(this, new ValueChangedEventArgs(m_Value));

            if (this.valueChanged != null)
                this.valueChanged(this, EventArgs.Empty);
        }


        /// <summary>
        /// Invalidates only when the control belongs to a form and the designer is not in design
        /// mode. Before that, property changes do not trigger a repaint.
        /// </summary>
        protected virtual void RefreshScreen()
        {
            Form form = this.OwnerForm;
            if (form != null)
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                    Invalidate();
            }
        }

        #endregion


        #region Static data

        private const int majorMarkerHeight = 2;
        private const int minorMarkerWidth = 1;

        #endregion
    }
}
