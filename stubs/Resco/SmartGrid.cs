// Stand-in for Resco.Controls.SmartGrid (Resco mobile controls): a data-bound grid painted with Windows Forms.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resco.Controls.ScrollBar;

namespace Resco.Controls.SmartGrid
{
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
        BottomRight,
        Left = MiddleLeft,
        Center = MiddleCenter,
        Right = MiddleRight
    }

    public enum CellEditType
    {
        Default,
        CheckBox
    }

    public enum EditMode
    {
        OnAny,
        ActiveCellOnly,
        CustomOnly
    }

    public enum AutoSizeColumnMode
    {
        None,
        Fill
    }

    public enum AutoSizeColumnsMode
    {
        Normal,
        Fill
    }

    /// <summary>
    /// How a cell is drawn: colours, font and alignments.
    /// </summary>
    public class Style
    {
        public Style()
        {
        }

        public Style(Style style)
        {
            if (style == null)
            {
                return;
            }

            Name = style.Name;
            BackColor = style.BackColor;
            ForeColor = style.ForeColor;
            Font = style.Font;
            TextAlignment = style.TextAlignment;
            ImageAlignment = style.ImageAlignment;
        }

        public string Name { get; set; } = string.Empty;

        public Color BackColor { get; set; } = Color.Empty;

        public Color ForeColor { get; set; } = Color.Empty;

        public Font Font { get; set; }

        public Alignment TextAlignment { get; set; } = Alignment.MiddleLeft;

        public Alignment ImageAlignment { get; set; } = Alignment.MiddleCenter;

        public Style Clone()
        {
            return new Style(this);
        }
    }

    public class Column
    {
        public string Name { get; set; } = string.Empty;

        public string HeaderText { get; set; } = string.Empty;

        public string DataMember { get; set; } = string.Empty;

        public int Width { get; set; } = 80;

        public int MinimumWidth { get; set; }

        public Alignment Alignment { get; set; } = Alignment.MiddleLeft;

        /// <summary>
        /// Raise CustomizeCell for the cells of this column.
        /// </summary>
        public bool CustomizeCells { get; set; }

        public CellEditType CellEdit { get; set; }

        public EditMode EditMode { get; set; }

        public AutoSizeColumnMode AutoSizeColumnMode { get; set; }

        /// <summary>
        /// Names of grid styles used for normal, alternating and selected rows.
        /// </summary>
        public string Style { get; set; } = string.Empty;

        public string AlternatingStyle { get; set; } = string.Empty;

        public string SelectionStyle { get; set; } = string.Empty;

        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// A cell as it is about to be drawn or was clicked (grid coordinates).
    /// </summary>
    public class Cell
    {
        public Cell(Column column, int rowIndex, Rectangle bounds, object data, Style style, bool selected)
        {
            Column = column;
            RowIndex = rowIndex;
            X = bounds.X;
            Y = bounds.Y;
            Width = bounds.Width;
            Height = bounds.Height;
            Data = data;
            Style = style;
            Selected = selected;
        }

        public Column Column { get; }

        public int RowIndex { get; }

        public object Data { get; set; }

        public string Text
        {
            get { return Data == null ? string.Empty : Data.ToString(); }
            set { Data = value; }
        }

        public Style Style { get; set; }

        public bool Selected { get; }

        public bool Border { get; set; }

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public int BorderWidth { get; set; } = 1;

        public int X { get; }

        public int Y { get; }

        public int Width { get; }

        public int Height { get; }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }
    }

    public class CustomizeCellEventArgs : CellEventArgs
    {
        public CustomizeCellEventArgs(Cell cell)
            : base(cell)
        {
        }
    }

    public class SelectionChangingEventArgs : CancelEventArgs
    {
        public SelectionChangingEventArgs(int oldRowIndex, int newRowIndex)
        {
            OldRowIndex = oldRowIndex;
            NewRowIndex = newRowIndex;
        }

        public int OldRowIndex { get; }

        public int NewRowIndex { get; }
    }

    public delegate void CellClickHandler(object sender, CellEventArgs e);

    public delegate void CustomizeCellHandler(object sender, CustomizeCellEventArgs e);

    public delegate void SelectionChangingHandler(object sender, SelectionChangingEventArgs e);

    /// <summary>
    /// A row of the grid: the item of the data source it shows.
    /// </summary>
    public class Row
    {
        internal Row(int index, object data)
        {
            Index = index;
            Data = data;
        }

        public int Index { get; }

        public object Data { get; }
    }

    public class RowList
    {
        private readonly SmartGrid owner;

        internal RowList(SmartGrid owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.RowCount; }
        }

        public Row this[int index]
        {
            get { return new Row(index, owner.ItemAt(index)); }
        }
    }

    /// <summary>
    /// Rows of a data source (list or data view) in columns bound by DataMember, with a header,
    /// alternating rows, a selected row, vertical scrolling and editable check-box columns.
    /// </summary>
    public class SmartGrid : Control
    {
        private object dataSource;
        private int activeRowIndex = -1;
        private int topmostRowIndex;
        private ScrollBarBase vScrollBar;
        private ScrollBarBase hScrollBar;
        private Point? dragStart;
        private int dragStartRow;
        private bool dragged;

        public SmartGrid()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Rows = new RowList(this);
            VScrollBar = new Resco.Controls.ScrollBar.VScrollBar();
            HScrollBar = new Resco.Controls.ScrollBar.HScrollBar { Visible = false };
            HeaderFont = Font;
        }

        public event CellClickHandler CellClick;

        public event CellClickHandler HeaderClick;

        public event CustomizeCellHandler CustomizeCell;

        public event SelectionChangingHandler SelectionChanging;

        public event EventHandler SelectionChanged;

        public Collection<Column> Columns { get; } = new Collection<Column>();

        public Collection<Style> Styles { get; } = new Collection<Style>();

        public RowList Rows { get; }

        public int RowHeight { get; set; } = 20;

        public int ColumnHeaderHeight { get; set; } = 22;

        public bool ColumnHeadersVisible { get; set; } = true;

        public bool RowHeadersVisible { get; set; }

        public Font HeaderFont { get; set; }

        public Color HeaderForeColor { get; set; } = SystemColors.ControlText;

        public Color HeaderBackColor { get; set; } = SystemColors.Control;

        public bool HeaderVistaStyle { get; set; }

        public bool SelectionVistaStyle { get; set; }

        public Color SelectionForeColor { get; set; } = SystemColors.HighlightText;

        public Color SelectionBackColor { get; set; } = SystemColors.Highlight;

        public Color BackgroundColor { get; set; } = SystemColors.AppWorkspace;

        public Color AlternatingBackColor { get; set; } = Color.Empty;

        public Color AlternatingForeColor { get; set; } = Color.Empty;

        public Color GridLineColor { get; set; } = SystemColors.ControlDark;

        public Color HeaderGridLineColor { get; set; } = SystemColors.ControlDark;

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public Color TooltipBackColor { get; set; } = SystemColors.Info;

        public Color TooltipForeColor { get; set; } = SystemColors.InfoText;

        public BorderStyle BorderStyle { get; set; }

        public bool FullRowSelect { get; set; }

        public bool TouchScrolling { get; set; }

        public bool DelayLoad { get; set; }

        public bool KeyNavigation { get; set; }

        public bool AllowResize { get; set; }

        public AutoSizeColumnsMode AutoSizeColumnsMode { get; set; }

        /// <summary>
        /// Number of rows the grid expects its data source to hold (sizes the scroll range).
        /// </summary>
        public int ExpectedRows { get; set; }

        public int ScrollWidth
        {
            get { return vScrollBar == null ? 0 : vScrollBar.Width; }
            set { if (vScrollBar != null) { vScrollBar.Width = value; LayoutScrollBars(); } }
        }

        public int ScrollHeight
        {
            get { return hScrollBar == null ? 0 : hScrollBar.Height; }
            set { if (hScrollBar != null) { hScrollBar.Height = value; LayoutScrollBars(); } }
        }

        public bool ScrollHVisible
        {
            get { return hScrollBar != null && hScrollBar.Visible; }
        }

        public ScrollBarBase VScrollBar
        {
            get { return vScrollBar; }
            set { ReplaceScrollBar(ref vScrollBar, value); }
        }

        public ScrollBarBase HScrollBar
        {
            get { return hScrollBar; }
            set { ReplaceScrollBar(ref hScrollBar, value); }
        }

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

                activeRowIndex = -1;
                topmostRowIndex = 0;
                UpdateLayout();
            }
        }

        public int ActiveRowIndex
        {
            get { return activeRowIndex; }
            set { SelectRow(value); }
        }

        public int TopmostRowIndex
        {
            get { return topmostRowIndex; }
            set
            {
                topmostRowIndex = Math.Max(0, Math.Min(value, Math.Max(0, RowCount - VisibleRows)));
                if (vScrollBar != null)
                {
                    vScrollBar.Value = topmostRowIndex;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// Vertical scroll position, in pixels.
        /// </summary>
        public int ScrollVPos
        {
            get { return topmostRowIndex * RowHeight; }
            set { TopmostRowIndex = value / Math.Max(1, RowHeight); }
        }

        internal object ItemAt(int index)
        {
            return List[index];
        }

        internal int RowCount
        {
            get { return List == null ? 0 : List.Count; }
        }

        private IList List
        {
            get { return dataSource as IList ?? (dataSource as IListSource)?.GetList(); }
        }

        private int HeaderHeight
        {
            get { return ColumnHeadersVisible ? ColumnHeaderHeight : 0; }
        }

        private int VisibleRows
        {
            get { return Math.Max(1, (Height - HeaderHeight) / Math.Max(1, RowHeight)); }
        }

        /// <summary>
        /// Reads more rows of a delay-loaded source: the scroll range is updated.
        /// </summary>
        public void LoadAdditionalRows(int count)
        {
            UpdateLayout();
        }

        public void UpdateLayout()
        {
            LayoutScrollBars();
            Invalidate();
        }

        private void ReplaceScrollBar(ref ScrollBarBase field, ScrollBarBase value)
        {
            if (field != null)
            {
                field.ValueChanged -= OnScrollBarValueChanged;
                Controls.Remove(field);
            }

            field = value;
            if (field != null)
            {
                field.ValueChanged += OnScrollBarValueChanged;
                Controls.Add(field);
            }

            LayoutScrollBars();
        }

        private void OnScrollBarValueChanged(object sender, EventArgs e)
        {
            if (sender == vScrollBar && vScrollBar.Value != topmostRowIndex)
            {
                topmostRowIndex = vScrollBar.Value;
                Invalidate();
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (activeRowIndex >= RowCount)
            {
                activeRowIndex = -1;
            }

            UpdateLayout();
        }

        private void LayoutScrollBars()
        {
            if (vScrollBar == null)
            {
                return;
            }

            vScrollBar.Visible = RowCount > VisibleRows;
            vScrollBar.Bounds = new Rectangle(Width - vScrollBar.Width, 0, vScrollBar.Width, Height);
            vScrollBar.Minimum = 0;
            vScrollBar.LargeChange = VisibleRows;
            vScrollBar.Maximum = Math.Max(0, RowCount - VisibleRows);
        }

        private bool SelectRow(int index)
        {
            index = index < 0 || index >= RowCount ? -1 : index;
            if (index == activeRowIndex)
            {
                return true;
            }

            var changing = new SelectionChangingEventArgs(activeRowIndex, index);
            SelectionChanging?.Invoke(this, changing);
            if (changing.Cancel)
            {
                return false;
            }

            activeRowIndex = index;
            if (index >= 0 && index < topmostRowIndex)
            {
                TopmostRowIndex = index;
            }
            else if (index >= topmostRowIndex + VisibleRows)
            {
                TopmostRowIndex = index - VisibleRows + 1;
            }

            Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        private object ValueOf(object item, Column column)
        {
            if (item == null || string.IsNullOrEmpty(column.DataMember))
            {
                return item;
            }

            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[column.DataMember];
            return property == null ? null : property.GetValue(item);
        }

        private Style NamedStyle(string name)
        {
            foreach (Style style in Styles)
            {
                if (style.Name == name)
                {
                    return style;
                }
            }

            return null;
        }

        private Cell CreateCell(int rowIndex, int columnIndex, Rectangle bounds)
        {
            Column column = Columns[columnIndex];
            bool selected = rowIndex == activeRowIndex;
            bool alternating = rowIndex % 2 == 1;
            Style named = NamedStyle(selected ? column.SelectionStyle : alternating ? column.AlternatingStyle : column.Style);
            var style = new Style(named)
            {
                BackColor = selected ? SelectionBackColor : alternating && !AlternatingBackColor.IsEmpty ? AlternatingBackColor : BackColor,
                ForeColor = selected ? SelectionForeColor : alternating && !AlternatingForeColor.IsEmpty ? AlternatingForeColor : ForeColor,
                Font = named?.Font ?? Font
            };
            if (named == null)
            {
                style.TextAlignment = column.Alignment;
            }

            object data = rowIndex < RowCount ? ValueOf(List[rowIndex], column) : null;
            var cell = new Cell(column, rowIndex, bounds, data, style, selected);
            if (column.CustomizeCells)
            {
                CustomizeCell?.Invoke(this, new CustomizeCellEventArgs(cell));
            }

            return cell;
        }

        private Rectangle ColumnBounds(int columnIndex, int top, int height)
        {
            int left = 0;
            for (int i = 0; i < columnIndex; i++)
            {
                left += Columns[i].Visible ? Columns[i].Width : 0;
            }

            return new Rectangle(left, top, Columns[columnIndex].Width, height);
        }

        private static TextFormatFlags Flags(Alignment alignment)
        {
            int column = (int)alignment % 3;
            int line = (int)alignment / 3;
            return TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine
                | (column == 0 ? TextFormatFlags.Left : column == 1 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right)
                | (line == 0 ? TextFormatFlags.Top : line == 1 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (var brush = new SolidBrush(BackgroundColor))
            {
                g.FillRectangle(brush, ClientRectangle);
            }

            if (ColumnHeadersVisible)
            {
                for (int c = 0; c < Columns.Count; c++)
                {
                    if (!Columns[c].Visible)
                    {
                        continue;
                    }

                    Rectangle bounds = ColumnBounds(c, 0, HeaderHeight);
                    using (var brush = new SolidBrush(HeaderBackColor))
                    using (var pen = new Pen(HeaderGridLineColor))
                    {
                        g.FillRectangle(brush, bounds);
                        g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    }

                    TextRenderer.DrawText(g, Columns[c].HeaderText, HeaderFont ?? Font, bounds, HeaderForeColor, Flags(Alignment.MiddleCenter));
                }
            }

            for (int r = topmostRowIndex; r < RowCount && r < topmostRowIndex + VisibleRows + 1; r++)
            {
                int top = HeaderHeight + (r - topmostRowIndex) * RowHeight;
                for (int c = 0; c < Columns.Count; c++)
                {
                    if (!Columns[c].Visible)
                    {
                        continue;
                    }

                    Cell cell = CreateCell(r, c, ColumnBounds(c, top, RowHeight));
                    var bounds = new Rectangle(cell.X, cell.Y, cell.Width, cell.Height);
                    using (var brush = new SolidBrush(cell.Style.BackColor))
                    using (var pen = new Pen(GridLineColor))
                    {
                        g.FillRectangle(brush, bounds);
                        g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    }

                    if (cell.Column.CellEdit == CellEditType.CheckBox || cell.Data is bool)
                    {
                        var box = new Rectangle(bounds.X + (bounds.Width - 13) / 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13);
                        ControlPaint.DrawCheckBox(g, box, Equals(cell.Data, true) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                    }
                    else
                    {
                        TextRenderer.DrawText(g, cell.Text, cell.Style.Font ?? Font, bounds, cell.Style.ForeColor, Flags(cell.Style.TextAlignment));
                    }

                    if (cell.Border)
                    {
                        using (var pen = new Pen(cell.BorderColor, cell.BorderWidth))
                        {
                            g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                        }
                    }
                }
            }

            if (BorderStyle != BorderStyle.None)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, BorderColor, ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragStart = e.Location;
            dragStartRow = topmostRowIndex;
            dragged = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!TouchScrolling || dragStart == null)
            {
                return;
            }

            int delta = dragStart.Value.Y - e.Y;
            if (!dragged && Math.Abs(delta) < RowHeight / 2)
            {
                return;
            }

            dragged = true;
            TopmostRowIndex = dragStartRow + delta / Math.Max(1, RowHeight);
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

            int columnIndex = -1;
            for (int c = 0; c < Columns.Count; c++)
            {
                if (Columns[c].Visible && ColumnBounds(c, 0, Height).Contains(e.X, 0))
                {
                    columnIndex = c;
                }
            }

            if (columnIndex < 0)
            {
                return;
            }

            if (e.Y < HeaderHeight)
            {
                HeaderClick?.Invoke(this, new CellEventArgs(CreateCell(-1, columnIndex, ColumnBounds(columnIndex, 0, HeaderHeight))));
                return;
            }

            int rowIndex = topmostRowIndex + (e.Y - HeaderHeight) / Math.Max(1, RowHeight);
            if (rowIndex >= RowCount)
            {
                return;
            }

            SelectRow(rowIndex);
            Column column = Columns[columnIndex];
            if (column.CellEdit == CellEditType.CheckBox && column.EditMode != EditMode.CustomOnly)
            {
                ToggleCheckBox(List[rowIndex], column);
            }

            int top = HeaderHeight + (rowIndex - topmostRowIndex) * RowHeight;
            CellClick?.Invoke(this, new CellEventArgs(CreateCell(rowIndex, columnIndex, ColumnBounds(columnIndex, top, RowHeight))));
        }

        private static void ToggleCheckBox(object item, Column column)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[column.DataMember];
            if (property == null || property.IsReadOnly)
            {
                return;
            }

            object value = property.GetValue(item);
            property.SetValue(item, !(value is bool flag && flag));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!KeyNavigation)
            {
                return;
            }

            if (e.KeyCode == Keys.Down)
            {
                SelectRow(Math.Min(RowCount - 1, activeRowIndex + 1));
            }
            else if (e.KeyCode == Keys.Up)
            {
                SelectRow(Math.Max(0, activeRowIndex - 1));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutScrollBars();
        }
    }
}
