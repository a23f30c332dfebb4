// Stand-in for Resco.Controls.CommonControls (Resco mobile controls): toolbar and tab control painted with Windows Forms.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.CommonControls
{
    public enum FillDirection
    {
        ToRight = 0,
        ToBottom = 1,
        Horizontal = ToRight,
        Vertical = ToBottom
    }

    public enum Alignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public enum ToolbarItemSizeType
    {
        Auto,
        Custom,
        CustomSize = Custom
    }

    public enum ToolbarItemBehaviorType
    {
        Normal,
        RadioButton,
        Label,
        Selectable
    }

    public enum TabsDockType
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public class GradientColor
    {
        public GradientColor(Color startColor, Color endColor, FillDirection fillDirection)
        {
            StartColor = startColor;
            EndColor = endColor;
            FillDirection = fillDirection;
        }

        public Color StartColor { get; set; }

        public Color MiddleColor1 { get; set; } = Color.Empty;

        public Color EndColor { get; set; }

        public FillDirection FillDirection { get; set; }

        public void DrawGradient(Graphics graphics, Rectangle rectangle)
        {
            Resco.Drawing.GradientPainter.Fill(graphics, rectangle, StartColor, MiddleColor1, Color.Empty, EndColor, 50, 50, FillDirection == FillDirection.ToBottom);
        }
    }

    internal static class AlignmentHelper
    {
        public static Rectangle Align(Rectangle bounds, Size size, Alignment alignment)
        {
            int column = (int)alignment % 3;
            int line = (int)alignment / 3;
            return new Rectangle(bounds.X + (bounds.Width - size.Width) * column / 2, bounds.Y + (bounds.Height - size.Height) * line / 2, size.Width, size.Height);
        }

        public static TextFormatFlags Flags(Alignment alignment)
        {
            int column = (int)alignment % 3;
            int line = (int)alignment / 3;
            return TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis
                | (column == 0 ? TextFormatFlags.Left : column == 1 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right)
                | (line == 0 ? TextFormatFlags.Top : line == 1 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom);
        }
    }

    /// <summary>
    /// An item of a toolbar: an image and a text, drawn pressed (focused colours) while selected.
    /// </summary>
    public class ToolbarItem : IDisposable
    {
        /// <summary>
        /// When true, disabled items are not drawn in grey scale.
        /// </summary>
        public static bool DisableGrayScaleConverter { get; set; }

        public object Tag { get; set; }

        public string Text { get; set; } = string.Empty;

        public Font Font { get; set; }

        public Font FocusedFont { get; set; }

        public Color BackColor { get; set; } = SystemColors.Control;

        public Color ForeColor { get; set; } = SystemColors.ControlText;

        public Color FocusedColor { get; set; } = SystemColors.Highlight;

        public Color FocusedForeColor { get; set; } = SystemColors.HighlightText;

        public Image ImageDefault { get; set; }

        public Image ImagePressed { get; set; }

        public Alignment ImageAlignment { get; set; } = Alignment.MiddleCenter;

        public Alignment TextAlignment { get; set; } = Alignment.BottomCenter;

        public bool AutoTransparent { get; set; } = true;

        public bool Enabled { get; set; } = true;

        public ToolbarItemSizeType ItemSizeType { get; set; }

        public Size CustomSize { get; set; } = new Size(48, 48);

        public ToolbarItemBehaviorType ToolbarItemBehavior { get; set; }

        internal Size GetSize(Font defaultFont)
        {
            if (ItemSizeType == ToolbarItemSizeType.Custom)
            {
                return CustomSize;
            }

            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font ?? defaultFont);
            Size image = ImageDefault == null ? Size.Empty : ImageDefault.Size;
            return new Size(Math.Max(text.Width, image.Width) + 8, text.Height + image.Height + 8);
        }

        internal void Draw(Graphics g, Rectangle bounds, bool pressed, Font defaultFont)
        {
            using (var brush = new SolidBrush(pressed ? FocusedColor : BackColor))
            {
                g.FillRectangle(brush, bounds);
            }

            Image image = pressed && ImagePressed != null ? ImagePressed : ImageDefault;
            if (image != null)
            {
                Rectangle target = AlignmentHelper.Align(bounds, image.Size, ImageAlignment);
                if (AutoTransparent && image is Bitmap bitmap)
                {
                    using (var attributes = new System.Drawing.Imaging.ImageAttributes())
                    {
                        Color key = bitmap.GetPixel(0, 0);
                        attributes.SetColorKey(key, key);
                        g.DrawImage(image, target, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
                else
                {
                    g.DrawImage(image, target);
                }
            }

            if (!string.IsNullOrEmpty(Text))
            {
                Font font = (pressed ? FocusedFont : null) ?? Font ?? defaultFont;
                TextRenderer.DrawText(g, Text, font, bounds, pressed ? FocusedForeColor : ForeColor, AlignmentHelper.Flags(TextAlignment));
            }
        }

        public void Dispose()
        {
        }
    }

    public class ToolbarItemCollection : Collection<ToolbarItem>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, ToolbarItem item)
        {
            base.InsertItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, ToolbarItem item)
        {
            base.SetItem(index, item);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A row (or column) of toolbar items; radio-button items stay selected once clicked, the
    /// strip scrolls by touch drag when the items do not fit.
    /// </summary>
    public class ToolbarControl : Control
    {
        private int selectedIndex = -1;
        private int scrollOffset;
        private Point? dragStart;
        private int dragStartOffset;
        private bool dragged;

        public ToolbarControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Items.Changed += (sender, e) => Invalidate();
        }

        public event EventHandler SelectionChanged;

        public ToolbarItemCollection Items { get; } = new ToolbarItemCollection();

        public Orientation DockType { get; set; } = Orientation.Horizontal;

        public BorderStyle BorderStyle { get; set; }

        public int ItemSpacing { get; set; }

        public bool EnableTouchScrolling { get; set; }

        public bool SelectBeforeScrolling { get; set; }

        public int TouchSensitivity { get; set; } = 8;

        public bool EnableArrowsTransparency { get; set; }

        public Bitmap BmpArrowNext { get; set; }

        public Bitmap BmpArrowPrevious { get; set; }

        public Alignment ItemsAlignment { get; set; } = Alignment.MiddleLeft;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int index = value < -1 || value >= Items.Count ? -1 : value;
                if (index == selectedIndex)
                {
                    return;
                }

                selectedIndex = index;
                Invalidate();
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ToolbarItem SelectedItem
        {
            get { return selectedIndex < 0 ? null : Items[selectedIndex]; }
        }

        /// <summary>
        /// The item under a point of the toolbar, or null.
        /// </summary>
        public ToolbarItem GetItemAtPoint(Point point)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (ItemBounds(i).Contains(point))
                {
                    return Items[i];
                }
            }

            return null;
        }

        private Rectangle ItemBounds(int index)
        {
            bool horizontal = DockType == Orientation.Horizontal;
            int position = -scrollOffset;
            for (int i = 0; i < index; i++)
            {
                Size size = Items[i].GetSize(Font);
                position += (horizontal ? size.Width : size.Height) + ItemSpacing;
            }

            Size own = Items[index].GetSize(Font);
            return horizontal ? new Rectangle(position, 0, own.Width, Height) : new Rectangle(0, position, Width, own.Height);
        }

        private int ContentLength
        {
            get
            {
                if (Items.Count == 0)
                {
                    return 0;
                }

                Rectangle last = ItemBounds(Items.Count - 1);
                return (DockType == Orientation.Horizontal ? last.Right : last.Bottom) + scrollOffset;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }

            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Draw(e.Graphics, ItemBounds(i), i == selectedIndex, Font);
            }

            if (BorderStyle != BorderStyle.None)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            dragStart = e.Location;
            dragStartOffset = scrollOffset;
            dragged = false;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!EnableTouchScrolling || dragStart == null)
            {
                return;
            }

            int delta = DockType == Orientation.Horizontal ? dragStart.Value.X - e.X : dragStart.Value.Y - e.Y;
            if (!dragged && Math.Abs(delta) < Math.Max(1, TouchSensitivity))
            {
                return;
            }

            dragged = true;
            int visible = DockType == Orientation.Horizontal ? Width : Height;
            scrollOffset = Math.Max(0, Math.Min(Math.Max(0, ContentLength - visible), dragStartOffset + delta));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool wasDrag = dragged;
            dragStart = null;
            dragged = false;
            if (!wasDrag)
            {
                ToolbarItem item = GetItemAtPoint(e.Location);
                if (item != null && item.Enabled && item.ToolbarItemBehavior != ToolbarItemBehaviorType.Label)
                {
                    SelectedIndex = Items.IndexOf(item);
                }
            }

            base.OnMouseUp(e);
        }
    }

    /// <summary>
    /// A page of a tab control; its tab is drawn with <see cref="TabItem"/>.
    /// </summary>
    public class TabPage : Panel
    {
        public TabPage()
        {
            TabItem = new ToolbarItem { ToolbarItemBehavior = ToolbarItemBehaviorType.RadioButton };
        }

        public ToolbarItem TabItem { get; }

        public override string Text
        {
            get { return TabItem.Text; }
            set { TabItem.Text = value; }
        }
    }

    public class TabPageCollection : Collection<TabPage>
    {
        private readonly TabControl owner;

        internal TabPageCollection(TabControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TabPage item)
        {
            base.InsertItem(index, item);
            owner.OnPagesChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.OnPagesChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.OnPagesChanged();
        }

        protected override void SetItem(int index, TabPage item)
        {
            base.SetItem(index, item);
            owner.OnPagesChanged();
        }
    }

    /// <summary>
    /// Pages selected through a toolbar of tabs docked at one side; the selected page fills the
    /// rest.
    /// </summary>
    public class TabControl : Control, ISupportInitialize
    {
        private readonly ToolbarControl tabs = new ToolbarControl();
        private readonly Panel pageArea = new Panel();
        private TabsDockType dockType = TabsDockType.Top;
        private Size toolbarSize = new Size(100, 32);

        public TabControl()
        {
            TabPages = new TabPageCollection(this);
            tabs.SelectionChanged += (sender, e) => ShowSelectedPage();
            pageArea.Dock = DockStyle.Fill;
            Controls.Add(pageArea);
            Controls.Add(tabs);
            LayoutTabs();
        }

        public event EventHandler SelectedIndexChanged;

        public TabPageCollection TabPages { get; }

        public TabsDockType DockType
        {
            get { return dockType; }
            set { dockType = value; LayoutTabs(); }
        }

        public Size ToolbarSize
        {
            get { return toolbarSize; }
            set { toolbarSize = value; LayoutTabs(); }
        }

        public Alignment ItemsAlignment { get; set; }

        public bool EnableTouchScrolling
        {
            get { return tabs.EnableTouchScrolling; }
            set { tabs.EnableTouchScrolling = value; }
        }

        public bool SelectBeforeScrolling { get; set; }

        public int TouchSensitivity
        {
            get { return tabs.TouchSensitivity; }
            set { tabs.TouchSensitivity = value; }
        }

        public bool EnableArrowsTransparency { get; set; }

        public Bitmap BmpArrowNext { get; set; }

        public Bitmap BmpArrowPrevious { get; set; }

        public int SelectedIndex
        {
            get { return tabs.SelectedIndex; }
            set { tabs.SelectedIndex = value; }
        }

        public TabPage SelectedTab
        {
            get { return SelectedIndex < 0 || SelectedIndex >= TabPages.Count ? null : TabPages[SelectedIndex]; }
            set { SelectedIndex = TabPages.IndexOf(value); }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            LayoutTabs();
        }

        internal void OnPagesChanged()
        {
            tabs.Items.Clear();
            pageArea.Controls.Clear();
            foreach (TabPage page in TabPages)
            {
                tabs.Items.Add(page.TabItem);
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                pageArea.Controls.Add(page);
            }

            if (SelectedIndex < 0 && TabPages.Count > 0)
            {
                SelectedIndex = 0;
            }
            else
            {
                ShowSelectedPage();
            }
        }

        private void ShowSelectedPage()
        {
            foreach (TabPage page in TabPages)
            {
                page.Visible = page == SelectedTab;
            }

            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void LayoutTabs()
        {
            switch (dockType)
            {
                case TabsDockType.Bottom:
                    tabs.Dock = DockStyle.Bottom;
                    break;
                case TabsDockType.Left:
                    tabs.Dock = DockStyle.Left;
                    break;
                case TabsDockType.Right:
                    tabs.Dock = DockStyle.Right;
                    break;
                default:
                    tabs.Dock = DockStyle.Top;
                    break;
            }

            bool horizontal = dockType == TabsDockType.Top || dockType == TabsDockType.Bottom;
            tabs.DockType = horizontal ? Orientation.Horizontal : Orientation.Vertical;
            tabs.Size = horizontal ? new Size(Width, toolbarSize.Height) : new Size(toolbarSize.Height, Height);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            tabs.BackColor = BackColor;
            pageArea.BackColor = BackColor;
        }
    }
}
