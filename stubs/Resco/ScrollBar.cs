// Stand-in for Resco.Controls.ScrollBar (Resco mobile controls): owner-drawn scroll bars.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.ScrollBar
{
    public class ScrollBarThumb
    {
        public static ScrollBarThumb Default
        {
            get { return new ScrollBarThumb(); }
        }

        /// <summary>
        /// The look of the part while it is pressed.
        /// </summary>
        public static ScrollBarThumb DefaultHighlight
        {
            get { return new ScrollBarThumb { Color = SystemColors.ControlDarkDark }; }
        }

        public Color Color { get; set; } = SystemColors.ControlDark;

        public Color GripColor { get; set; } = SystemColors.ControlText;
    }

    public class ScrollBarTrack
    {
        public static ScrollBarTrack Default
        {
            get { return new ScrollBarTrack(); }
        }

        /// <summary>
        /// The look of the part while it is pressed.
        /// </summary>
        public static ScrollBarTrack DefaultHighlight
        {
            get { return new ScrollBarTrack { Color = SystemColors.ControlDarkDark }; }
        }

        public Color Color { get; set; } = SystemColors.ControlLight;
    }

    public class ScrollBarButton
    {
        public static ScrollBarButton Default
        {
            get { return new ScrollBarButton(); }
        }

        /// <summary>
        /// The look of the part while it is pressed.
        /// </summary>
        public static ScrollBarButton DefaultHighlight
        {
            get { return new ScrollBarButton { Color = SystemColors.ControlDarkDark }; }
        }

        public Color Color { get; set; } = SystemColors.Control;

        public Color ArrowColor { get; set; } = SystemColors.ControlText;
    }

    /// <summary>
    /// A scroll bar with two arrow buttons, a track and a draggable thumb; the parts take the
    /// colours of their part objects (highlight parts while pressed).
    /// </summary>
    public abstract class ScrollBarBase : Control
    {
        private int minimum;
        private int maximum = 100;
        private int value;
        private int pressedPart;
        private int dragOffset;

        protected ScrollBarBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public event EventHandler ValueChanged;

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; Value = Value; Invalidate(); }
        }

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; Value = Value; Invalidate(); }
        }

        public int SmallChange { get; set; } = 1;

        public int LargeChange { get; set; } = 10;

        public int MinimumThumbHeight { get; set; } = 10;

        public int Value
        {
            get { return value; }
            set
            {
                int clamped = Math.Max(minimum, Math.Min(Math.Max(minimum, maximum), value));
                if (clamped == this.value)
                {
                    return;
                }

                this.value = clamped;
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ScrollBarThumb Thumb { get; set; } = new ScrollBarThumb();

        public ScrollBarThumb ThumbHighlight { get; set; } = new ScrollBarThumb();

        public ScrollBarTrack LowTrack { get; set; } = new ScrollBarTrack();

        public ScrollBarTrack HighTrack { get; set; } = new ScrollBarTrack();

        public ScrollBarTrack LowTrackHighlight { get; set; } = new ScrollBarTrack();

        public ScrollBarTrack HighTrackHighlight { get; set; } = new ScrollBarTrack();

        protected ScrollBarButton DecreaseButton { get; set; } = new ScrollBarButton();

        protected ScrollBarButton IncreaseButton { get; set; } = new ScrollBarButton();

        protected ScrollBarButton DecreaseButtonHighlight { get; set; } = new ScrollBarButton();

        protected ScrollBarButton IncreaseButtonHighlight { get; set; } = new ScrollBarButton();

        protected abstract bool Vertical { get; }

        private int Length
        {
            get { return Vertical ? Height : Width; }
        }

        private int Breadth
        {
            get { return Vertical ? Width : Height; }
        }

        private int TrackLength
        {
            get { return Math.Max(0, Length - 2 * Breadth); }
        }

        private int ThumbLength
        {
            get
            {
                int range = Math.Max(1, maximum - minimum + LargeChange);
                return Math.Min(TrackLength, Math.Max(MinimumThumbHeight, TrackLength * Math.Max(1, LargeChange) / range));
            }
        }

        private int ThumbStart
        {
            get
            {
                int span = maximum - minimum;
                return Breadth + (span <= 0 ? 0 : (TrackLength - ThumbLength) * (value - minimum) / span);
            }
        }

        private Rectangle Part(int start, int length)
        {
            return Vertical ? new Rectangle(0, start, Width, length) : new Rectangle(start, 0, length, Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            int thumbStart = ThumbStart;
            int thumbLength = ThumbLength;

            Fill(g, Part(Breadth, thumbStart - Breadth), (pressedPart == 2 ? LowTrackHighlight : LowTrack).Color);
            Fill(g, Part(thumbStart + thumbLength, Length - Breadth - thumbStart - thumbLength), (pressedPart == 4 ? HighTrackHighlight : HighTrack).Color);
            ScrollBarThumb thumb = pressedPart == 3 ? ThumbHighlight : Thumb;
            Fill(g, Part(thumbStart, thumbLength), thumb.Color);
            DrawButton(g, Part(0, Breadth), pressedPart == 1 ? DecreaseButtonHighlight : DecreaseButton, false);
            DrawButton(g, Part(Length - Breadth, Breadth), pressedPart == 5 ? IncreaseButtonHighlight : IncreaseButton, true);
        }

        private static void Fill(Graphics g, Rectangle rectangle, Color color)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return;
            }

            using (var brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, rectangle);
            }
        }

        private void DrawButton(Graphics g, Rectangle rectangle, ScrollBarButton button, bool increase)
        {
            Fill(g, rectangle, button.Color);
            int cx = rectangle.X + rectangle.Width / 2;
            int cy = rectangle.Y + rectangle.Height / 2;
            int s = Math.Max(2, Breadth / 4);
            Point[] arrow = Vertical
                ? (increase ? new[] { new Point(cx - s, cy - s / 2), new Point(cx + s, cy - s / 2), new Point(cx, cy + s / 2) }
                            : new[] { new Point(cx - s, cy + s / 2), new Point(cx + s, cy + s / 2), new Point(cx, cy - s / 2) })
                : (increase ? new[] { new Point(cx - s / 2, cy - s), new Point(cx - s / 2, cy + s), new Point(cx + s / 2, cy) }
                            : new[] { new Point(cx + s / 2, cy - s), new Point(cx + s / 2, cy + s), new Point(cx - s / 2, cy) });
            using (var brush = new SolidBrush(button.ArrowColor))
            {
                g.FillPolygon(brush, arrow);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int position = Vertical ? e.Y : e.X;
            if (position < Breadth)
            {
                pressedPart = 1;
                Value -= SmallChange;
            }
            else if (position >= Length - Breadth)
            {
                pressedPart = 5;
                Value += SmallChange;
            }
            else if (position < ThumbStart)
            {
                pressedPart = 2;
                Value -= LargeChange;
            }
            else if (position >= ThumbStart + ThumbLength)
            {
                pressedPart = 4;
                Value += LargeChange;
            }
            else
            {
                pressedPart = 3;
                dragOffset = position - ThumbStart;
            }

            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (pressedPart != 3 || TrackLength <= ThumbLength)
            {
                return;
            }

            int position = (Vertical ? e.Y : e.X) - dragOffset - Breadth;
            Value = minimum + (int)Math.Round((double)position * (maximum - minimum) / (TrackLength - ThumbLength));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            pressedPart = 0;
            Invalidate();
        }
    }

    public class VScrollBar : ScrollBarBase
    {
        public VScrollBar()
        {
            Width = 16;
        }

        public ScrollBarButton UpButton { get { return DecreaseButton; } set { DecreaseButton = value; } }

        public ScrollBarButton DownButton { get { return IncreaseButton; } set { IncreaseButton = value; } }

        public ScrollBarButton UpButtonHighlight { get { return DecreaseButtonHighlight; } set { DecreaseButtonHighlight = value; } }

        public ScrollBarButton DownButtonHighlight { get { return IncreaseButtonHighlight; } set { IncreaseButtonHighlight = value; } }

        protected override bool Vertical
        {
            get { return true; }
        }
    }

    public class HScrollBar : ScrollBarBase
    {
        public HScrollBar()
        {
            Height = 16;
        }

        public ScrollBarButton LeftButton { get { return DecreaseButton; } set { DecreaseButton = value; } }

        public ScrollBarButton RightButton { get { return IncreaseButton; } set { IncreaseButton = value; } }

        public ScrollBarButton LeftButtonHighlight { get { return DecreaseButtonHighlight; } set { DecreaseButtonHighlight = value; } }

        public ScrollBarButton RightButtonHighlight { get { return IncreaseButtonHighlight; } set { IncreaseButtonHighlight = value; } }

        protected override bool Vertical
        {
            get { return false; }
        }
    }
}
