// Stand-in for Resco.Controls.AdvancedComboBox and Resco.Controls (Resco mobile controls): a touch combo box painted with Windows Forms.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resco.Controls.ScrollBar;

namespace Resco.Controls
{
    public enum RescoBorderStyle
    {
        None,
        FixedSingle,
        Fixed3D
    }
}

namespace Resco.Controls.AdvancedComboBox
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
        MiddleLeft,
        HCenter,
        MiddleRight,
        MiddleCenter = HCenter
    }

    public enum ArrowBoxVisualStyle
    {
        Classic,
        XP
    }

    public class GradientColor
    {
        public GradientColor(Color startColor, Color endColor, FillDirection fillDirection)
            : this(startColor, Color.Empty, Color.Empty, endColor, fillDirection)
        {
        }

        public GradientColor(Color startColor, Color middleColor1, Color middleColor2, Color endColor, FillDirection fillDirection)
        {
            StartColor = startColor;
            MiddleColor1 = middleColor1;
            MiddleColor2 = middleColor2;
            EndColor = endColor;
            FillDirection = fillDirection;
        }

        public Color StartColor { get; set; }

        public Color MiddleColor1 { get; set; }

        public Color MiddleColor2 { get; set; }

        public Color EndColor { get; set; }

        public FillDirection FillDirection { get; set; }

        public void DrawGradient(Graphics graphics, Rectangle rectangle)
        {
            Resco.Drawing.GradientPainter.Fill(graphics, rectangle, StartColor, MiddleColor1, MiddleColor2, EndColor, 50, 50, FillDirection == FillDirection.ToBottom);
        }
    }

    public class CellSource
    {
        /// <summary>
        /// Show the item's display text (the combo box's DisplayMember) instead of a column.
        /// </summary>
        public bool DisplayMember { get; set; }

        public string ColumnName { get; set; } = string.Empty;
    }

    public class TextCell
    {
        public AnchorStyles Anchor { get; set; } = AnchorStyles.Top | AnchorStyles.Left;

        public Alignment Alignment { get; set; } = Alignment.MiddleLeft;

        public Font TextFont { get; set; }

        public CellSource CellSource { get; } = new CellSource();

        public bool AutoHeight { get; set; }

        internal void Draw(Graphics g, Rectangle bounds, string text, Color foreColor)
        {
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine
                | (Alignment == Alignment.HCenter ? TextFormatFlags.HorizontalCenter : Alignment == Alignment.MiddleRight ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(g, text, TextFont ?? Control.DefaultFont, bounds, foreColor, flags);
        }
    }

    public class ItemTemplate
    {
        public Collection<TextCell> CellTemplates { get; } = new Collection<TextCell>();

        public int Height { get; set; } = 24;

        public Color ForeColor { get; set; } = SystemColors.ControlText;

        public Color BackColor { get; set; } = SystemColors.Window;

        public bool UseGradient { get; set; }

        public GradientColor GradientBackColor { get; set; }

        internal void Draw(Graphics g, Rectangle bounds, string text)
        {
            if (UseGradient && GradientBackColor != null)
            {
                GradientBackColor.DrawGradient(g, bounds);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(brush, bounds);
                }
            }

            foreach (TextCell cell in CellTemplates)
            {
                cell.Draw(g, bounds, text, ForeColor);
            }
        }
    }

    /// <summary>
    /// Maps the properties of a data type, to read display texts from its items.
    /// </summary>
    public class PropertyMapping
    {
        public PropertyMapping(Type type)
        {
            Properties = TypeDescriptor.GetProperties(type);
        }

        public PropertyDescriptorCollection Properties { get; }
    }

    public class ListItem
    {
        public ListItem(int templateIndex, int selectedTemplateIndex, int alternateTemplateIndex)
        {
            TemplateIndex = templateIndex;
            SelectedTemplateIndex = selectedTemplateIndex;
            AlternateTemplateIndex = alternateTemplateIndex;
        }

        public int TemplateIndex { get; }

        public int SelectedTemplateIndex { get; }

        public int AlternateTemplateIndex { get; }
    }

    /// <summary>
    /// A list item that carries a data object.
    /// </summary>
    public class BoundItem : ListItem
    {
        public BoundItem(int templateIndex, int selectedTemplateIndex, int alternateTemplateIndex, int index, object data, PropertyMapping mapping)
            : base(templateIndex, selectedTemplateIndex, alternateTemplateIndex)
        {
            Index = index;
            Data = data;
            Mapping = mapping;
        }

        public int Index { get; }

        public object Data { get; }

        public PropertyMapping Mapping { get; }
    }

    public delegate void ItemAddingEventHandler(object sender, ItemAddingEventArgs e);

    public class ItemAddingEventArgs : CancelEventArgs
    {
        public ItemAddingEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }

        public ListItem ListItem { get; set; }
    }

    public class ItemCollection : Collection<object>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, object item)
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
    }

    /// <summary>
    /// A box showing the selected item (text box template) with an arrow box; touching it opens a
    /// drop-down list of the items drawn with the item templates.
    /// </summary>
    public class TouchComboBox : Control
    {
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown { AutoSize = false };
        private readonly ListPanel list;
        private int selectedIndex = -1;

        public TouchComboBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Items.Changed += (sender, e) => { if (selectedIndex >= Items.Count) { SelectedIndex = -1; } Invalidate(); list?.Invalidate(); };
            list = new ListPanel(this);
            dropDown.Items.Add(new ToolStripControlHost(list) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty });
        }

        public event EventHandler SelectedValueChanged;

        public event ItemAddingEventHandler ItemAdding;

        public Collection<ItemTemplate> Templates { get; } = new Collection<ItemTemplate>();

        public ItemCollection Items { get; } = new ItemCollection();

        public int TextBoxTemplateIndex { get; set; }

        public int TextBoxFocusedTemplateIndex { get; set; }

        public int TemplateIndex { get; set; }

        public int SelectedTemplateIndex { get; set; } = -1;

        public int AlternateTemplateIndex { get; set; } = -1;

        public int ScrollbarWidth { get; set; } = 16;

        public ScrollBarBase ScrollBar { get; set; }

        public ArrowBoxVisualStyle ArrowBoxVisualStyle { get; set; }

        public int ArrowBoxWidth { get; set; } = 20;

        public bool ListGridLines { get; set; }

        public Color ListGridColor { get; set; } = SystemColors.ControlDark;

        public int ItemHeight { get; set; } = 24;

        public Color BorderColor { get; set; } = SystemColors.WindowFrame;

        public int BorderSize { get; set; } = 1;

        public RescoBorderStyle BorderStyle { get; set; } = RescoBorderStyle.FixedSingle;

        public int TouchSensitivity { get; set; } = 8;

        /// <summary>
        /// Items are not read until LoadDataManually is called (through ItemAdding).
        /// </summary>
        public bool DelayLoad { get; set; }

        public string DisplayMember { get; set; } = string.Empty;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                int index = value < 0 || value >= Items.Count ? -1 : value;
                if (index == selectedIndex)
                {
                    return;
                }

                selectedIndex = index;
                Invalidate();
                SelectedValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The selected item's data (a bound item gives its data object).
        /// </summary>
        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : DataOf(Items[selectedIndex]); }
            set
            {
                int index = Items.IndexOf(value);
                for (int i = 0; index < 0 && i < Items.Count; i++)
                {
                    if (Equals(DataOf(Items[i]), value))
                    {
                        index = i;
                    }
                }

                SelectedIndex = index;
            }
        }

        /// <summary>
        /// Reads items through ItemAdding until a handler cancels (used with DelayLoad).
        /// </summary>
        public void LoadDataManually()
        {
            if (ItemAdding == null)
            {
                return;
            }

            while (true)
            {
                var e = new ItemAddingEventArgs(Items.Count);
                OnItemAdding(e);
                if (e.Cancel)
                {
                    break;
                }

                Items.Add(e.ListItem);
            }
        }

        protected virtual void OnItemAdding(ItemAddingEventArgs e)
        {
            ItemAdding?.Invoke(this, e);
            if (ItemAdding == null)
            {
                e.Cancel = true;
            }
        }

        private static object DataOf(object item)
        {
            return item is BoundItem bound ? bound.Data : item;
        }

        internal string TextOf(object item)
        {
            object data = DataOf(item);
            if (data == null)
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(DisplayMember))
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(data)[DisplayMember];
                if (property != null)
                {
                    return Convert.ToString(property.GetValue(data));
                }
            }

            return data.ToString();
        }

        internal ItemTemplate TemplateAt(int index)
        {
            return index >= 0 && index < Templates.Count ? Templates[index] : null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            var textBox = new Rectangle(0, 0, Math.Max(0, Width - ArrowBoxWidth), Height);
            ItemTemplate template = TemplateAt(Focused ? TextBoxFocusedTemplateIndex : TextBoxTemplateIndex);
            string text = selectedIndex < 0 ? Text : TextOf(Items[selectedIndex]);
            if (template != null)
            {
                template.Draw(g, textBox, text);
            }
            else
            {
                g.FillRectangle(SystemBrushes.Window, textBox);
                TextRenderer.DrawText(g, text, Font, textBox, ForeColor, TextFormatFlags.VerticalCenter);
            }

            var arrowBox = new Rectangle(textBox.Right, 0, ArrowBoxWidth, Height);
            ControlPaint.DrawComboButton(g, arrowBox, ArrowBoxVisualStyle == ArrowBoxVisualStyle.XP ? ButtonState.Flat : ButtonState.Normal);
            if (BorderStyle != RescoBorderStyle.None && BorderSize > 0)
            {
                using (var pen = new Pen(BorderColor, BorderSize))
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
                return;
            }

            int height = Math.Min(Math.Max(1, Items.Count), 6) * ItemHeightOf(TemplateIndex);
            list.Size = new Size(Width, height);
            dropDown.Items[0].Size = list.Size;
            dropDown.Size = list.Size;
            dropDown.Show(this, new Point(0, Height));
        }

        private int ItemHeightOf(int templateIndex)
        {
            ItemTemplate template = TemplateAt(templateIndex);
            return template == null ? ItemHeight : template.Height;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dropDown.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The drop-down list: items with the normal, selected and alternate templates.
        /// </summary>
        private sealed class ListPanel : Control
        {
            private readonly TouchComboBox owner;
            private int firstItem;
            private Point? dragStart;
            private int dragStartItem;
            private bool dragged;

            public ListPanel(TouchComboBox owner)
            {
                this.owner = owner;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            }

            private ItemTemplate TemplateFor(int index)
            {
                ListItem listItem = owner.Items[index] as ListItem;
                int normal = listItem?.TemplateIndex ?? owner.TemplateIndex;
                int selected = listItem?.SelectedTemplateIndex ?? owner.SelectedTemplateIndex;
                int alternate = listItem?.AlternateTemplateIndex ?? owner.AlternateTemplateIndex;
                if (index == owner.selectedIndex && owner.TemplateAt(selected) != null)
                {
                    return owner.TemplateAt(selected);
                }

                if (index % 2 == 1 && owner.TemplateAt(alternate) != null)
                {
                    return owner.TemplateAt(alternate);
                }

                return owner.TemplateAt(normal);
            }

            private int RowHeight
            {
                get { return Math.Max(1, owner.ItemHeightOf(owner.TemplateIndex)); }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(SystemBrushes.Window, ClientRectangle);
                for (int i = firstItem; i < owner.Items.Count && (i - firstItem) * RowHeight < Height; i++)
                {
                    var bounds = new Rectangle(0, (i - firstItem) * RowHeight, Width, RowHeight);
                    ItemTemplate template = TemplateFor(i);
                    string text = owner.TextOf(owner.Items[i]);
                    if (template != null)
                    {
                        template.Draw(e.Graphics, bounds, text);
                    }
                    else
                    {
                        TextRenderer.DrawText(e.Graphics, text, owner.Font, bounds, i == owner.selectedIndex ? SystemColors.HighlightText : owner.ForeColor, TextFormatFlags.VerticalCenter);
                    }

                    if (owner.ListGridLines)
                    {
                        using (var pen = new Pen(owner.ListGridColor))
                        {
                            e.Graphics.DrawLine(pen, 0, bounds.Bottom - 1, Width, bounds.Bottom - 1);
                        }
                    }
                }
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                dragStart = e.Location;
                dragStartItem = firstItem;
                dragged = false;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (dragStart == null)
                {
                    return;
                }

                int delta = dragStart.Value.Y - e.Y;
                if (!dragged && Math.Abs(delta) < Math.Max(1, owner.TouchSensitivity))
                {
                    return;
                }

                dragged = true;
                int visible = Math.Max(1, Height / RowHeight);
                firstItem = Math.Max(0, Math.Min(Math.Max(0, owner.Items.Count - visible), dragStartItem + delta / RowHeight));
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                bool wasDrag = dragged;
                dragStart = null;
                dragged = false;
                if (wasDrag)
                {
                    return;
                }

                int index = firstItem + e.Y / RowHeight;
                if (index < owner.Items.Count)
                {
                    owner.SelectedIndex = index;
                    owner.dropDown.Close();
                }
            }
        }
    }
}
