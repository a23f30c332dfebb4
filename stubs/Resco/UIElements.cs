// Stand-in for Resco.UIElements / Resco.UIElements.Controls (Resco mobile controls): rollers, date/time pickers and an animated label painted with Windows Forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Resco.Drawing;

namespace Resco.UIElements
{
    public class SelectedIndexChangedEventArgs : EventArgs
    {
        public SelectedIndexChangedEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; }

        public int NewIndex { get; }
    }

    /// <summary>
    /// How a roller's title is drawn.
    /// </summary>
    public class UITemplate
    {
        public Font Font { get; set; } = Control.DefaultFont;

        public int FontHeight
        {
            get { return Font.Height; }
        }

        public Padding Padding { get; set; } = new Padding(2);
    }

    /// <summary>
    /// One column of a roller panel: a list of values of which one is selected; the panel draws it
    /// and turns it on clicks or drags.
    /// </summary>
    /// <summary>
    /// A scrollable element: how far a touch drag moves it.
    /// </summary>
    public class UIScrollView
    {
        public int TouchScrollSensitivity { get; set; } = 8;
    }

    /// <summary>
    /// The roller panel element: the rollers' shared scroll friction (here the base of the panel control).
    /// </summary>
    public class UIRollerPanel : Control
    {
        public int TouchScrollFriction { get; set; } = 10;
    }

    public class UIRoller : UIScrollView
    {
        private object dataSource;
        private readonly List<object> items = new List<object>();
        private int selectedIndex = -1;

        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChanged;

        internal event EventHandler Changed;

        public string Title { get; set; } = string.Empty;

        public UITemplate TitleTemplate { get; set; } = new UITemplate();

        public int TouchScrollFriction { get; set; } = 10;

        /// <summary>
        /// Milliseconds the roller animates a change of selection; 0 changes at once.
        /// </summary>
        public int AnimationDelay { get; set; }

        public bool EnableLoopScroll { get; set; }

        public System.Drawing.Color BorderColor { get; set; }

        public System.Drawing.Color ForeColor { get; set; }

        public int BorderThickness { get; set; }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is IBindingList oldList)
                {
                    oldList.ListChanged -= OnListChanged;
                }

                dataSource = value;
                if (dataSource is IBindingList newList)
                {
                    newList.ListChanged += OnListChanged;
                }

                Reload();
            }
        }

        public IList<object> Items
        {
            get { return items; }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int index = items.Count == 0 ? -1 : Math.Max(-1, Math.Min(items.Count - 1, value));
                if (index == selectedIndex)
                {
                    return;
                }

                int old = selectedIndex;
                selectedIndex = index;
                Invalidate();
                SelectedIndexChanged?.Invoke(this, new SelectedIndexChangedEventArgs(old, index));
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : items[selectedIndex]; }
            set
            {
                int index = -1;
                for (int i = 0; i < items.Count; i++)
                {
                    if (Equals(items[i], value) || (value != null && Equals(items[i]?.ToString(), value.ToString())))
                    {
                        index = i;
                        break;
                    }
                }

                SelectedIndex = index;
            }
        }

        /// <summary>
        /// Moves the selection by the given number of values (wrapping when loop scroll is on).
        /// </summary>
        public void Roll(int steps)
        {
            if (items.Count == 0)
            {
                return;
            }

            int index = Math.Max(0, selectedIndex) + steps;
            SelectedIndex = EnableLoopScroll ? ((index % items.Count) + items.Count) % items.Count : index;
        }

        public void Invalidate()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            Reload();
        }

        private void Reload()
        {
            object selected = SelectedItem;
            items.Clear();
            if (dataSource is IEnumerable enumerable)
            {
                foreach (object item in enumerable)
                {
                    items.Add(item);
                }
            }

            selectedIndex = -1;
            if (selected != null)
            {
                SelectedItem = selected;
            }

            Invalidate();
        }
    }
}

namespace Resco.UIElements.Controls
{
    public enum AnimationType
    {
        FromRightToLeft = 0x01,
        FromLeftToRight = 0x02,
        FromRightToLeftToRight = 0x04,
        FromLeftToRightToLeft = 0x08,
        FromDownToUp = 0x10,
        FromUpToDown = 0x20,
        FromDownToUpToDown = 0x40,
        FromUpToDownToUp = 0x80
    }

    /// <summary>
    /// Rollers side by side, each showing its selected value between its neighbours; clicking the
    /// upper or lower part of a roller, or dragging it, turns it.
    /// </summary>
    public class UIRollerPanelControl : Resco.UIElements.UIRollerPanel
    {
        private Point? dragStart;
        private int dragRoller = -1;
        private int dragSteps;

        public UIRollerPanelControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Rollers = new RollerCollection(this);
        }

        public RollerCollection Rollers { get; }

        public bool ShowRollerTitles { get; set; }

        public GradientColor BackgroundGradient { get; set; }

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public int BorderThickness { get; set; } = 1;

        public Color TitleBackColor { get; set; } = SystemColors.Control;

        public Color TitleForeColor { get; set; } = SystemColors.ControlText;

        public Font TitleFont { get; set; }

        public Color SelectedForeColor { get; set; } = SystemColors.HighlightText;

        public override bool AutoSize { get; set; }

        public class RollerCollection : CollectionBase
        {
            private readonly UIRollerPanelControl owner;

            internal RollerCollection(UIRollerPanelControl owner)
            {
                this.owner = owner;
            }

            public UIRoller this[int index]
            {
                get { return (UIRoller)List[index]; }
            }

            public int Add(UIRoller roller)
            {
                return List.Add(roller);
            }

            protected override void OnInsertComplete(int index, object value)
            {
                ((UIRoller)value).Changed += owner.OnRollerChanged;
                owner.Invalidate();
            }

            protected override void OnRemoveComplete(int index, object value)
            {
                ((UIRoller)value).Changed -= owner.OnRollerChanged;
                owner.Invalidate();
            }

            protected override void OnClear()
            {
                foreach (UIRoller roller in InnerList)
                {
                    roller.Changed -= owner.OnRollerChanged;
                }
            }

            protected override void OnClearComplete()
            {
                owner.Invalidate();
            }
        }

        private void OnRollerChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private int TitleHeight
        {
            get
            {
                if (!ShowRollerTitles || Rollers.Count == 0)
                {
                    return 0;
                }

                UITemplate template = Rollers[0].TitleTemplate;
                return (TitleFont ?? template.Font).Height + template.Padding.Vertical;
            }
        }

        private Rectangle RollerBounds(int index)
        {
            int width = Rollers.Count == 0 ? Width : Width / Rollers.Count;
            return new Rectangle(index * width, TitleHeight, width, Height - TitleHeight);
        }

        private int ItemHeight
        {
            get { return Font.Height + 8; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (BackgroundGradient != null)
            {
                BackgroundGradient.DrawGradient(g, ClientRectangle);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(brush, ClientRectangle);
                }
            }

            for (int i = 0; i < Rollers.Count; i++)
            {
                UIRoller roller = Rollers[i];
                Rectangle bounds = RollerBounds(i);
                if (TitleHeight > 0)
                {
                    var title = new Rectangle(bounds.X, 0, bounds.Width, TitleHeight);
                    using (var brush = new SolidBrush(TitleBackColor))
                    {
                        g.FillRectangle(brush, title);
                    }

                    TextRenderer.DrawText(g, roller.Title, TitleFont ?? roller.TitleTemplate.Font, title, TitleForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }

                int middle = bounds.Y + (bounds.Height - ItemHeight) / 2;
                var selection = new Rectangle(bounds.X, middle, bounds.Width, ItemHeight);
                using (var brush = new SolidBrush(SystemColors.Highlight))
                {
                    g.FillRectangle(brush, selection);
                }

                int visible = bounds.Height / ItemHeight / 2 + 1;
                for (int offset = -visible; offset <= visible; offset++)
                {
                    int index = roller.SelectedIndex + offset;
                    if (roller.EnableLoopScroll && roller.Items.Count > 0)
                    {
                        index = ((index % roller.Items.Count) + roller.Items.Count) % roller.Items.Count;
                    }

                    if (index < 0 || index >= roller.Items.Count)
                    {
                        continue;
                    }

                    var cell = new Rectangle(bounds.X, middle + offset * ItemHeight, bounds.Width, ItemHeight);
                    TextRenderer.DrawText(g, Convert.ToString(roller.Items[index], CultureInfo.CurrentCulture), Font, cell, offset == 0 ? SelectedForeColor : ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }

                if (BorderThickness > 0 && i > 0)
                {
                    using (var pen = new Pen(BorderColor, BorderThickness))
                    {
                        g.DrawLine(pen, bounds.X, bounds.Y, bounds.X, bounds.Bottom);
                    }
                }
            }

            if (BorderThickness > 0)
            {
                using (var pen = new Pen(BorderColor, BorderThickness))
                {
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }

            base.OnPaint(e);
        }

        private int RollerAt(Point point)
        {
            for (int i = 0; i < Rollers.Count; i++)
            {
                if (RollerBounds(i).Contains(point))
                {
                    return i;
                }
            }

            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragRoller = RollerAt(e.Location);
            dragStart = e.Location;
            dragSteps = 0;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragStart == null || dragRoller < 0)
            {
                return;
            }

            int steps = (dragStart.Value.Y - e.Y) / ItemHeight;
            if (steps != dragSteps)
            {
                Rollers[dragRoller].Roll(steps - dragSteps);
                dragSteps = steps;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragStart != null && dragRoller >= 0 && dragSteps == 0)
            {
                Rectangle bounds = RollerBounds(dragRoller);
                int middle = bounds.Y + (bounds.Height - ItemHeight) / 2;
                if (e.Y < middle)
                {
                    Rollers[dragRoller].Roll(-1);
                }
                else if (e.Y >= middle + ItemHeight)
                {
                    Rollers[dragRoller].Roll(1);
                }
            }

            dragStart = null;
            dragRoller = -1;
        }
    }

    /// <summary>
    /// A roller panel whose rollers are the parts of a date and time (by Format / CustomFormat).
    /// </summary>
    public class UIDateTimeRollerControl : UIRollerPanelControl
    {
        private DateTime value = DateTime.Now;
        private DateTimePickerFormat format = DateTimePickerFormat.Long;
        private string customFormat = string.Empty;
        private readonly List<char> parts = new List<char>();
        private bool updating;

        public UIDateTimeRollerControl()
        {
            BuildRollers();
        }

        public event EventHandler SelectionChanged;

        public DateTime Value
        {
            get { return value; }
            set
            {
                if (this.value == value)
                {
                    return;
                }

                this.value = value;
                ShowValue();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public DateTimePickerFormat Format
        {
            get { return format; }
            set { format = value; BuildRollers(); }
        }

        public string CustomFormat
        {
            get { return customFormat; }
            set { customFormat = value ?? string.Empty; BuildRollers(); }
        }

        public Color DefaultValueColor { get; set; } = SystemColors.GrayText;

        private string Pattern
        {
            get
            {
                switch (format)
                {
                    case DateTimePickerFormat.Time:
                        return "Hms";
                    case DateTimePickerFormat.Custom:
                        return customFormat;
                    default:
                        return "dMy";
                }
            }
        }

        private void BuildRollers()
        {
            updating = true;
            Rollers.Clear();
            parts.Clear();
            foreach (char c in Pattern)
            {
                char part = c == 'h' ? 'H' : c;
                if ("yMdHms".IndexOf(part) < 0 || parts.Contains(part))
                {
                    continue;
                }

                var roller = new Resco.UIElements.UIRoller { Title = part.ToString() };
                int from = part == 'y' ? 1900 : part == 'M' || part == 'd' ? 1 : 0;
                int to = part == 'y' ? 2099 : part == 'M' ? 12 : part == 'd' ? 31 : part == 'H' ? 23 : 59;
                var values = new List<int>();
                for (int v = from; v <= to; v++)
                {
                    values.Add(v);
                }

                roller.DataSource = values;
                roller.SelectedIndexChanged += OnRollerChanged;
                parts.Add(part);
                Rollers.Add(roller);
            }

            updating = false;
            ShowValue();
        }

        private void ShowValue()
        {
            updating = true;
            for (int i = 0; i < parts.Count; i++)
            {
                Rollers[i].SelectedItem = PartOf(value, parts[i]);
            }

            updating = false;
        }

        private static int PartOf(DateTime dateTime, char part)
        {
            switch (part)
            {
                case 'y': return dateTime.Year;
                case 'M': return dateTime.Month;
                case 'd': return dateTime.Day;
                case 'H': return dateTime.Hour;
                case 'm': return dateTime.Minute;
                default: return dateTime.Second;
            }
        }

        private void OnRollerChanged(object sender, Resco.UIElements.SelectedIndexChangedEventArgs e)
        {
            if (updating)
            {
                return;
            }

            int year = value.Year, month = value.Month, day = value.Day, hour = value.Hour, minute = value.Minute, second = value.Second;
            for (int i = 0; i < parts.Count; i++)
            {
                if (!(Rollers[i].SelectedItem is int v))
                {
                    continue;
                }

                switch (parts[i])
                {
                    case 'y': year = v; break;
                    case 'M': month = v; break;
                    case 'd': day = v; break;
                    case 'H': hour = v; break;
                    case 'm': minute = v; break;
                    default: second = v; break;
                }
            }

            day = Math.Min(day, DateTime.DaysInMonth(year, month));
            Value = new DateTime(year, month, day, hour, minute, second, value.Kind);
        }
    }

    /// <summary>
    /// A box showing a date/time; its drop-down button opens a roller panel to change it.
    /// </summary>
    public class UIDateTimePickerControl : Control
    {
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();

        public UIDateTimePickerControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            DropDownRoller = new UIDateTimeRollerControl { Size = new Size(240, 160) };
            DropDownRoller.SelectionChanged += (sender, e) =>
            {
                Invalidate();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            };
            dropDown.Items.Add(new ToolStripControlHost(DropDownRoller) { AutoSize = false, Size = DropDownRoller.Size });
        }

        public event EventHandler ValueChanged;

        public UIDateTimeRollerControl DropDownRoller { get; }

        public DateTime Value
        {
            get { return DropDownRoller.Value; }
            set { DropDownRoller.Value = value; }
        }

        public DateTimePickerFormat Format
        {
            get { return DropDownRoller.Format; }
            set { DropDownRoller.Format = value; Invalidate(); }
        }

        public string CustomFormat
        {
            get { return DropDownRoller.CustomFormat; }
            set { DropDownRoller.CustomFormat = value; Invalidate(); }
        }

        public Color RollerDefaultValueColor
        {
            get { return DropDownRoller.DefaultValueColor; }
            set { DropDownRoller.DefaultValueColor = value; }
        }

        public int DropDownButtonWidth { get; set; } = 20;

        public Color DropDownBackColor
        {
            get { return DropDownRoller.BackColor; }
            set { DropDownRoller.BackColor = value; }
        }

        public GradientColor BackgroundGradient { get; set; }

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public int BorderThickness { get; set; } = 1;

        public Color TitleBackColor
        {
            get { return DropDownRoller.TitleBackColor; }
            set { DropDownRoller.TitleBackColor = value; }
        }

        public Color TitleForeColor
        {
            get { return DropDownRoller.TitleForeColor; }
            set { DropDownRoller.TitleForeColor = value; }
        }

        public bool ShowRollerTitles
        {
            get { return DropDownRoller.ShowRollerTitles; }
            set { DropDownRoller.ShowRollerTitles = value; }
        }

        public Color SelectedForeColor
        {
            get { return DropDownRoller.SelectedForeColor; }
            set { DropDownRoller.SelectedForeColor = value; }
        }

        public Font TitleFont
        {
            get { return DropDownRoller.TitleFont; }
            set { DropDownRoller.TitleFont = value; }
        }

        private string DisplayText
        {
            get
            {
                switch (Format)
                {
                    case DateTimePickerFormat.Short:
                        return Value.ToShortDateString();
                    case DateTimePickerFormat.Time:
                        return Value.ToLongTimeString();
                    case DateTimePickerFormat.Custom:
                        return string.IsNullOrEmpty(CustomFormat) ? Value.ToString(CultureInfo.CurrentCulture) : Value.ToString(CustomFormat, CultureInfo.CurrentCulture);
                    default:
                        return Value.ToLongDateString();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (BackgroundGradient != null)
            {
                BackgroundGradient.DrawGradient(g, ClientRectangle);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(brush, ClientRectangle);
                }
            }

            var button = new Rectangle(Width - DropDownButtonWidth, 0, DropDownButtonWidth, Height);
            ControlPaint.DrawComboButton(g, button, ButtonState.Normal);
            TextRenderer.DrawText(g, DisplayText, Font, new Rectangle(2, 0, Width - DropDownButtonWidth - 4, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (BorderThickness > 0)
            {
                using (var pen = new Pen(BorderColor, BorderThickness))
                {
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }

            base.OnPaint(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dropDown.Visible)
            {
                dropDown.Close();
            }
            else
            {
                dropDown.Show(this, new Point(0, Height));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dropDown.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A label whose text moves across it (by AnimationType) while the animation runs.
    /// </summary>
    public class UIAnimatedLabelControl : Control
    {
        private readonly Timer timer = new Timer();
        private int offset;
        private int direction = 1;

        public UIAnimatedLabelControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            timer.Tick += (sender, e) => Step();
            AnimationSpeed = 50;
        }

        public GradientColor BackgroundGradient { get; set; }

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public int BorderThickness { get; set; }

        public AnimationType AnimationType { get; set; } = AnimationType.FromRightToLeft;

        /// <summary>
        /// Milliseconds between two steps of one pixel.
        /// </summary>
        public int AnimationSpeed
        {
            get { return timer.Interval; }
            set { timer.Interval = Math.Max(1, value); }
        }

        public bool AnimationStarted
        {
            get { return timer.Enabled; }
        }

        public void StartAnimation()
        {
            timer.Start();
        }

        public void StopAnimation()
        {
            timer.Stop();
        }

        public void ResetTextPosition()
        {
            offset = 0;
            direction = 1;
            Invalidate();
        }

        private bool Vertical
        {
            get { return AnimationType >= AnimationType.FromDownToUp; }
        }

        private bool Bouncing
        {
            get
            {
                return AnimationType == AnimationType.FromRightToLeftToRight || AnimationType == AnimationType.FromLeftToRightToLeft
                    || AnimationType == AnimationType.FromDownToUpToDown || AnimationType == AnimationType.FromUpToDownToUp;
            }
        }

        private void Step()
        {
            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font);
            int span = Vertical ? Height + text.Height : Width + text.Width;
            offset += direction;
            if (offset >= span || offset <= 0)
            {
                if (Bouncing)
                {
                    direction = -direction;
                }
                else
                {
                    offset = 0;
                }
            }

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (BackgroundGradient != null)
            {
                BackgroundGradient.DrawGradient(g, ClientRectangle);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(brush, ClientRectangle);
                }
            }

            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font);
            Point location;
            switch (AnimationType)
            {
                case AnimationType.FromLeftToRight:
                case AnimationType.FromLeftToRightToLeft:
                    location = new Point(offset - text.Width, (Height - text.Height) / 2);
                    break;
                case AnimationType.FromDownToUp:
                case AnimationType.FromDownToUpToDown:
                    location = new Point((Width - text.Width) / 2, Height - offset);
                    break;
                case AnimationType.FromUpToDown:
                case AnimationType.FromUpToDownToUp:
                    location = new Point((Width - text.Width) / 2, offset - text.Height);
                    break;
                default:
                    location = new Point(Width - offset, (Height - text.Height) / 2);
                    break;
            }

            TextRenderer.DrawText(g, Text, Font, location, ForeColor);
            if (BorderThickness > 0)
            {
                using (var pen = new Pen(BorderColor, BorderThickness))
                {
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }

            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
