/*
 * Implements a slider control on top of the linear meter base. A left press near the thumb starts
 * a drag that captures the owner form's mouse, and a press elsewhere jumps straight to the clicked
 * value. During a drag, mouse moves and the release write the value computed from the pointer
 * position. Drawing rebuilds the thumb rectangle from the current Value, fills it, and draws three
 * one-pixel lines across its middle. Key-panel editing saves the value on start and restores it on
 * cancel. Arrow keys snap the value to the minor-tick grid, move it one step, and clamp it to
 * Minimum/Maximum.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Common.Extensions;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Represents a slider, an element for manipulation the value of the tag.
    /// </summary>
    public class SliderCF : LinearMeterBaseCF
    {
        /// <summary>
        /// Thumb thickness in pixels along the slider axis; the thumb is centred on the value
        /// position, so it reaches m_Width / 2 = 5 pixels to each side.
        /// </summary>
        readonly int m_Width = 10;

        /// <summary>
        /// One line is drawn per entry, and the entry's index is also that line's pixel offset from
        /// the thumb centre toward lower coordinates, so the array length sets how many lines
        /// appear.
        /// </summary>
        Color[] m_IndicatorColorScheme = new Color[] { Color.LightGray, Color.White, Color.DarkGray };

        /// <summary>
        /// True from a left press near the thumb until the following release; only while it is set
        /// do mouse moves change the value.
        /// </summary>
        bool m_Dragging;
        /// <summary>
        /// Thumb rectangle from the last draw, in the same absolute coordinates as Left/Top;
        /// RefreshScreen unions it with the rectangle for the current value so the old and new
        /// positions both repaint.
        /// </summary>
        Rectangle m_IndicatorRectangle;
        /// <summary>
        /// Reused for each coloured line; one of its sides is always zero, so it describes a line
        /// rather than an area.
        /// </summary>
        Rectangle m_IndicatorRectangleInnerMiddleVertical;
        Pen m_Pen;

        /// <summary>
        /// Value captured by KeyPanelStartEdit and written back by KeyPanelCancelEdit.
        /// </summary>
        double m_oldValue;
        bool m_Focus;

        /// <summary>
        /// Initializes a new instance of the Peldevio.ApplicationFramework.Controls.Controls.SliderCF class.
        /// </summary>
        public SliderCF()
            : base()
        {
            m_Dragging = false;
            m_IndicatorRectangle = new Rectangle();
            m_IndicatorRectangleInnerMiddleVertical = new Rectangle();
            m_Pen = new Pen(Color.White, 1);
        }

        /// <summary>
        /// Track length for horizontal mode; the margins are summed and then truncated, so Width
        /// 100 with margins 5 and 5 gives 90.
        /// </summary>
        int SliderWidth
        {
            get
            {
                return Width - (int)(m_IndicatorMargin.Left + m_IndicatorMargin.Right);
            }
        }

        int SliderHeight
        {
            get
            {
                return Height - (int)(m_IndicatorMargin.Top + m_IndicatorMargin.Bottom);
            }
        }

        /// <summary>
        /// Release all resources used by this control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The pen is released only on managed disposal, and the fields are nulled so a second
            // call skips them.
            if (disposing)
            {
                if (m_Pen != null)
                    m_Pen.Dispose();
                m_Pen = null;
                if (m_IndicatorColorScheme != null)
                    m_IndicatorColorScheme.DisposeDisposable();
                m_IndicatorColorScheme = null;
            }
            base.Dispose(disposing);
        }

        #region [Mouse]

        /// <summary>
        /// Raises the System.Windows.Forms.Control.MouseDown event.
        /// </summary>
        /// <param name="e"> A System.Windows.Forms.MouseEventArgs that contains the event data.</param>
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.Enabled == false)
                return;
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;
            Rectangle rc = new Rectangle(m_IndicatorRectangle.Left, m_IndicatorRectangle.Top, m_IndicatorRectangle.Width, m_IndicatorRectangle.Height);

            // Rectangle is a struct, so growing this copy leaves m_IndicatorRectangle unchanged; a
            // 10-pixel-wide thumb gets a 30-pixel-wide hit area.
            rc.Inflate(10, 10);
            if (rc.Contains(e.X, e.Y))
            {
                m_Dragging = true;
                // Stays off for the whole drag; mouse moves call RefreshScreen themselves, and
                // OnMouseUp turns it back on.
                InvalidateAtValueChanged = false;
                // Capturing on the form keeps mouse input flowing after the pointer leaves the
                // control's bounds.
                OwnerForm.Capture = true;
            }
            else
            {
                // A press away from the thumb jumps to the clicked value without starting a drag.
                this.ProtectedValue = ValueFromPosition(e.X, e.Y);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the System.Windows.Forms.Control.MouseUp event.
        /// </summary>
        /// <param name="e"> A System.Windows.Forms.MouseEventArgs that contains the event data.</param>
        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.Enabled == false)
                return;

            base.OnMouseUp(e);

            if (m_Dragging == true)
            {
                // The final position is written, and RefreshScreen runs, while m_Dragging is still
                // true; only after that are the flag, the capture and InvalidateAtValueChanged
                // reset.
                this.ProtectedValue = ValueFromPosition(e.X, e.Y);
                RefreshScreen();
                m_Dragging = false;
                OwnerForm.Capture = false;
                InvalidateAtValueChanged = true;
            }
        }

        /// <summary>
        /// Raises the Peldevio.ApplicationFramework.Controls.RenderableControl.MouseMove event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.MouseEventArgs that contains the event data.</param>
        public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (this.Enabled == false)
                return;

            // Moves without a drag return here, so base.OnMouseMove is not called for them.
            if (m_Dragging == false)
                return;

            this.ProtectedValue = ValueFromPosition(e.X, e.Y);
            RefreshScreen();
            base.OnMouseMove (e);
        }
        #endregion

        /// <summary>
        /// Returns true if the slider is currently being dragged by the user.
        /// </summary>
        protected override bool SliderIsDragging
        {
            get { return m_Dragging; }
        }

        /// <summary>
        /// Refreshes the area covered by the old and the new slider indicator.
        /// </summary>
        protected override void RefreshScreen()
        {
            base.RefreshScreen();
            // Repainting is skipped when there is no owner form or when running in the designer.
            if (OwnerForm != null)
            {
                if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                {
                    // m_IndicatorRectangle still holds the last drawn position, while
                    // GetSliderRectangle reflects the new Value.
                    InvalidateRect(Rectangle.Union(m_IndicatorRectangle, GetSliderRectangle()));
                }
            }
        }

        /// <summary>
        /// Returns the value associated with X and Y.
        /// </summary>
        /// <param name="positionX">Absolute X-coordinate</param>
        /// <param name="positionY">Absolute Y-coordinate</param>
        /// <returns>The value at the given position.</returns>
        public double ValueFromPosition(int positionX, int positionY)
        {
            double sizeSlider = 0;
            double positionSlider = 0;

            // Converts the pointer X into an offset from the track's left edge. This happens in
            // both orientations, but the result is only used for horizontal sliders.
            positionX = positionX - (Left + (int)m_IndicatorMargin.Left);

            switch (Orientation)
            {
                case OrientationCF.Horizontal:
                    sizeSlider = SliderWidth;
                    positionSlider = positionX;
                    break;
                case OrientationCF.Vertical:
                    sizeSlider = SliderHeight;
                    positionY = positionY - (Top + (int)m_IndicatorMargin.Top);
                    // Vertical positions are measured up from the track bottom. For example, Top
                    // 0, top margin 5 and SliderHeight 100 turn pointer Y 25 into 20, which gives
                    // a position of 80.
                    positionSlider = SliderHeight - positionY;
                    break;
            }

            return SliderLogic.GetValueFromPosition(positionSlider, Minimum, Maximum, sizeSlider);
        }

        /// <summary>
        /// Draws the slider indicator.
        /// </summary>
        /// <param name="g">The OffscreenGraphics instance to draw with.</param>
        protected override void DrawIndicator(OffscreenGraphics g)
        {
            DrawScaleWithText(g);

            // m_IndicatorRectangle is refreshed here, before it is filled and before the lines are
            // placed inside it.
            SetSliderRectangle();

            g.FillRectangle(IndicatorBrush, m_IndicatorRectangle, null);

            for (int i = 0; i < m_IndicatorColorScheme.GetLength(0); i++)
            {
                DrawIndicatorRectangle(g, i);
            }
        }

        /// <summary>
        /// Draws the line for colour index `value`; the index is also the pixel offset used by
        /// SetIndicatorRectangleMiddleVertical.
        /// </summary>
        void DrawIndicatorRectangle(OffscreenGraphics g, int value)
        {
            SetIndicatorRectangleMiddleVertical(value);
            m_Pen.Color = this.m_IndicatorColorScheme[value];
            g.DrawLine(m_Pen, m_IndicatorRectangleInnerMiddleVertical.X, m_IndicatorRectangleInnerMiddleVertical.Top,
                m_IndicatorRectangleInnerMiddleVertical.Right, m_IndicatorRectangleInnerMiddleVertical.Bottom);
        }

        void SetIndicatorRectangleMiddleVertical(int value)
        {
            switch (Orientation)
            {
                case OrientationCF.Horizontal:
                    int indicatorInnerPosV = (this.m_IndicatorRectangle.Width / 2) - value;
                    m_IndicatorRectangleInnerMiddleVertical.X = m_IndicatorRectangle.X + indicatorInnerPosV;
                    m_IndicatorRectangleInnerMiddleVertical.Y = m_IndicatorRectangle.Y + 4;
                    m_IndicatorRectangleInnerMiddleVertical.Width = 0;
                    m_IndicatorRectangleInnerMiddleVertical.Height = m_IndicatorRectangle.Height - 8;
                    return;
                case OrientationCF.Vertical:
                    int indicatorInnerPosH = (this.m_IndicatorRectangle.Height / 2) - value;
                    m_IndicatorRectangleInnerMiddleVertical.X = m_IndicatorRectangle.X + 4;
                    m_IndicatorRectangleInnerMiddleVertical.Y = m_IndicatorRectangle.Y + indicatorInnerPosH;
                    m_IndicatorRectangleInnerMiddleVertical.Width = m_IndicatorRectangle.Width - 8;
                    m_IndicatorRectangleInnerMiddleVertical.Height = 0;
                    return;
            }
        }

        void SetSliderRectangle()
        {
            m_IndicatorRectangle = GetSliderRectangle();
        }

        /// <summary>
        /// Computes the thumb rectangle for the current Value without storing it. Horizontally,
        /// with Left 0, left margin 5 and a position of 45, X = 0 + 5 + 45 - 5 = 45, so the
        /// 10-pixel thumb is centred at 50.
        /// </summary>
        Rectangle GetSliderRectangle()
        {
            Rectangle rect = new Rectangle();

            switch (Orientation)
            {
                case OrientationCF.Horizontal:
                    int posH = (int)SliderLogic.GetPositionFromValue(Value, Minimum, Maximum, SliderWidth);
                    rect.Width = m_Width;
                    rect.X = Left + (int)m_IndicatorMargin.Left + posH - m_Width / 2;
                    rect.Height = Height - (int)(m_IndicatorMargin.Top + m_IndicatorMargin.Bottom);
                    rect.Y = Top + (int)m_IndicatorMargin.Top;
                    break;
                case OrientationCF.Vertical:
                    int posV = (int)SliderLogic.GetPositionFromValue(Value, Minimum, Maximum, SliderHeight);
                    rect.Width = Width - (int)(m_IndicatorMargin.Left + m_IndicatorMargin.Right);
                    // The thumb is placed up from the bottom, so higher values sit higher. With
                    // Top 0, Height 110, top margin 5 and a position of 80, Y = 110 - 5 - 80 - 5 =
                    // 20.
                    rect.Y = Top + Height - (int)m_IndicatorMargin.Top - posV - m_Width / 2;
                    rect.X = Left + (int)m_IndicatorMargin.Left;
                    rect.Height = m_Width;
                    break;
            }
            return rect;
        }

        /// <summary>
        /// Set only by the key-panel start, end and cancel methods; it is reported as both edit
        /// focus and selection.
        /// </summary>
        public bool Focus
        {
            get { return m_Focus; }
            set { m_Focus = value; }
        }

        protected override bool KeyPanelEditFocused
        {
            get
            {
                return Focus;
            }
        }

        protected override bool KeyPanelIsSelected
        {
            get
            {
                return Focus;
            }
        }

        protected override bool KeyPanelIsEditable
        {
            get
            {
                return true;
            }
        }

        protected override void KeyPanelStartEdit()
        {
            //save old value
            m_oldValue = this.Value;
            Focus = true;
        }

        protected override void KeyPanelEndEdit()
        {
            Focus = false;
            //edit value
            UpdateEditValue(KeyPanelEditValue);
        }

        protected override void KeyPanelCancelEdit()
        {
            Focus = false;
            //restore value
            UpdateEditValue(m_oldValue);
        }

        //
        // Summary:
        //     Gets a value indicating whether the caller can operate the object through
        //     touch, keyboard, or other input.
        //
        // Returns:
        //     true if the object can be operated; otherwise, false.
        public override bool Maneuverable
        {
            get
            {
                // Requires the security service to grant access and the control to be visible and
                // enabled; the conditional expression reduces to Visible && Enabled.
                switch (Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.ISecurityServiceCF>().IsAccessGranted(this, OwnerForm) && Visible && (!this.Visible ? false : this.Enabled))
                {
                    case true:
                        return true;
                    default:
                        return false;
                }
            }
        }

        double stepValue
        {
            get
            {
                // The distance between adjacent minor ticks. With range 0–100, 5 major ticks and 4
                // minor ticks, it is 100 / (4 * 5) = 5.
                return (this.Maximum - this.Minimum) / ((this.MajorTickCount - 1) * (this.MinorTickCount + 1));
            }
        }

        protected override bool KeyPanelHandleKeyEvent(Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs e)
        {
            if (e.Command == Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs.KeyCommand.Key)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Right || e.KeyCode == System.Windows.Forms.Keys.Up)
                {
                    double value = this.Value;

                    // Snapping before stepping keeps the value on the grid. With step 5, a value
                    // of 12 rounds to 10 and then becomes 15.
                    value = this.roundToStep(value);
                    value += this.stepValue;
                    if (value > this.Maximum)
                    {
                        value = Maximum;
                    }
                    // Assigns Value directly, not ProtectedValue, and returns true to mark the key
                    // as handled.
                    Value = value;
                    return true;
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    double value = this.Value;
                    value = this.roundToStep(value);
                    value -= this.stepValue;
                    if (value < this.Minimum)
                    {
                        value = Minimum;
                    }
                    Value = value;
                    return true;
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Enter)
                {
                    // Enter is consumed without changing the value; other keys and commands fall
                    // through and return false.
                    return true;
                }
            }
            return false;
        }

        private double roundToStep(double value)
        {
            // Math.Round rounds ties to even, so 12.5 with step 5 gives 2.5, which rounds to 2 and
            // yields 10.
            return Math.Round(value / this.stepValue) * this.stepValue;
        }
    }
}
