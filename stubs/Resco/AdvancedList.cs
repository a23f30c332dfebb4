// Stand-in for Resco.Controls.AdvancedList (Resco mobile controls): a templated, data-bound list painted with Windows Forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resco.Controls.ScrollBar;

namespace Resco.Controls.AdvancedList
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
        BottomRight,

        // Another name the controls use.
        Left = MiddleLeft
    }

    public enum SelectionMode
    {
        NoSelect,
        SelectDeselect,
        Multiple,

        // Other names the controls use for the same modes.
        None = NoSelect,
        SingleRow = SelectDeselect,
        ClickSelect = SelectDeselect
    }

    public enum BorderType
    {
        None,
        Flat,
        Etched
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

    /// <summary>
    /// Where a cell takes its value from: a column (property) of the row's data.
    /// </summary>
    public class CellSource
    {
        public string ColumnName { get; set; } = string.Empty;
    }

    /// <summary>
    /// A cell template of a row template. A width or height of -1 stretches to the row's edge.
    /// </summary>
    public class Cell : IDisposable
    {
        private Rectangle bounds = new Rectangle(0, 0, -1, -1);

        public Cell()
        {
        }

        public Cell(Cell cell)
        {
            Name = cell.Name;
            bounds = cell.bounds;
            Alignment = cell.Alignment;
            CellSource.ColumnName = cell.CellSource.ColumnName;
            ForeColor = cell.ForeColor;
            Visible = cell.Visible;
            Border = cell.Border;
            BackColor = cell.BackColor;
        }

        public string Name { get; set; } = string.Empty;

        public Rectangle Bounds
        {
            get { return bounds; }
            set { bounds = value; }
        }

        public Point Location
        {
            get { return bounds.Location; }
            set { bounds.Location = value; }
        }

        public Size Size
        {
            get { return bounds.Size; }
            set { bounds.Size = value; }
        }

        public Alignment Alignment { get; set; } = Alignment.MiddleLeft;

        public CellSource CellSource { get; } = new CellSource();

        public Color ForeColor { get; set; } = Color.Empty;

        public virtual Color BackColor { get; set; } = Color.Empty;

        public virtual BorderType Border { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>
        /// The row being drawn or hit, while a cell draws.
        /// </summary>
        protected Row CurrentRow { get; private set; }

        public virtual Cell Clone()
        {
            return new Cell(this);
        }

        /// <summary>
        /// The cell's area inside a row of the given size.
        /// </summary>
        public Rectangle GetBounds(Size rowSize)
        {
            int width = bounds.Width < 0 ? rowSize.Width - bounds.X : bounds.Width;
            int height = bounds.Height < 0 ? rowSize.Height - bounds.Y : bounds.Height;
            return new Rectangle(bounds.X, bounds.Y, Math.Max(0, width), Math.Max(0, height));
        }

        internal void Draw(Graphics graphics, Rectangle drawBounds, Row row, Color rowForeColor)
        {
            CurrentRow = row;
            try
            {
                if (!BackColor.IsEmpty)
                {
                    using (var brush = new SolidBrush(BackColor))
                    {
                        graphics.FillRectangle(brush, drawBounds);
                    }
                }

                DrawForeColor = ForeColor.IsEmpty ? rowForeColor : ForeColor;
                DrawContent(graphics, drawBounds, row == null ? null : row[CellSource.ColumnName]);

                if (Border != BorderType.None)
                {
                    ControlPaint.DrawBorder3D(graphics, drawBounds, Border == BorderType.Etched ? Border3DStyle.Etched : Border3DStyle.Flat);
                }
            }
            finally
            {
                CurrentRow = null;
            }
        }

        /// <summary>
        /// The colour text is drawn in while the cell draws.
        /// </summary>
        protected Color DrawForeColor { get; private set; }

        protected virtual void DrawContent(Graphics gr, Rectangle drawbounds, object data)
        {
        }

        protected static ContentAlignment ToContentAlignment(Alignment alignment)
        {
            return (ContentAlignment)(1 << (((int)alignment / 3) * 4 + (int)alignment % 3));
        }

        protected static Rectangle Align(Rectangle bounds, Size size, Alignment alignment)
        {
            int column = (int)alignment % 3;
            int line = (int)alignment / 3;
            int x = bounds.X + (bounds.Width - size.Width) * column / 2;
            int y = bounds.Y + (bounds.Height - size.Height) * line / 2;
            return new Rectangle(x, y, size.Width, size.Height);
        }

        public virtual void Dispose()
        {
        }
    }

    public class TextCell : Cell
    {
        public TextCell()
        {
        }

        public TextCell(TextCell cell)
            : base(cell)
        {
            TextFont = cell.TextFont;
        }

        public Font TextFont { get; set; }

        public override Cell Clone()
        {
            return new TextCell(this);
        }

        protected override void DrawContent(Graphics gr, Rectangle drawbounds, object data)
        {
            string text = data == null ? string.Empty : data.ToString();
            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
            int column = (int)Alignment % 3;
            int line = (int)Alignment / 3;
            flags |= column == 0 ? TextFormatFlags.Left : column == 1 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
            flags |= line == 0 ? TextFormatFlags.Top : line == 1 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(gr, text, TextFont ?? Control.DefaultFont, drawbounds, DrawForeColor.IsEmpty ? SystemColors.ControlText : DrawForeColor, flags);
        }
    }

    /// <summary>
    /// Draws an image taken from the cell's data (an image, or true/false for the two state images).
    /// </summary>
    public class ImageCell : Cell
    {
        public ImageCell()
        {
        }

        public ImageCell(ImageCell cell)
            : base(cell)
        {
            AutoResize = cell.AutoResize;
            TransparentColor = cell.TransparentColor;
            ImageTrue = cell.ImageTrue;
            ImageFalse = cell.ImageFalse;
        }

        public bool AutoResize { get; set; }

        public Color TransparentColor { get; set; } = Color.Empty;

        public Image ImageTrue { get; set; }

        public Image ImageFalse { get; set; }

        public override Cell Clone()
        {
            return new ImageCell(this);
        }

        protected virtual Image GetImage(object data)
        {
            if (data is Image image)
            {
                return image;
            }

            if (data is bool flag)
            {
                return flag ? ImageTrue : ImageFalse;
            }

            return null;
        }

        protected override void DrawContent(Graphics gr, Rectangle drawbounds, object data)
        {
            Image image = GetImage(data);
            if (image == null)
            {
                if (data is bool flag)
                {
                    ControlPaint.DrawCheckBox(gr, drawbounds, flag ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                }

                return;
            }

            Rectangle target = AutoResize ? drawbounds : Align(drawbounds, image.Size, Alignment);
            gr.DrawImage(image, target);
        }
    }

    /// <summary>
    /// An image cell whose data is the image (or an object with an Image property).
    /// </summary>
    public class IconCell : ImageCell
    {
        public IconCell()
        {
        }

        public IconCell(IconCell cell)
            : base(cell)
        {
        }

        public override Cell Clone()
        {
            return new IconCell(this);
        }

        protected override Image GetImage(object data)
        {
            return base.GetImage(data) ?? TypeDescriptor.GetProperties(data ?? new object())["Image"]?.GetValue(data) as Image;
        }
    }

    public class CellCollection : Collection<Cell>
    {
    }

    public class RowTemplate : IDisposable
    {
        public CellCollection CellTemplates { get; } = new CellCollection();

        public int Height { get; set; } = 16;

        public Color ForeColor { get; set; } = SystemColors.ControlText;

        public Color BackColor { get; set; } = Color.Empty;

        public GradientColor GradientBackColor { get; set; }

        public void Dispose()
        {
            foreach (Cell cell in CellTemplates)
            {
                cell.Dispose();
            }

            CellTemplates.Clear();
        }
    }

    public class TemplateSet : Collection<RowTemplate>
    {
    }

    /// <summary>
    /// A row of the list; its values are reached by column name.
    /// </summary>
    public class Row
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public virtual object this[string columnName]
        {
            get
            {
                object value;
                return columnName != null && values.TryGetValue(columnName, out value) ? value : null;
            }
            set { values[columnName] = value; }
        }
    }

    /// <summary>
    /// A row bound to an item of the data source; columns are the item's properties.
    /// </summary>
    public class BoundRow : Row
    {
        public BoundRow(object data)
        {
            Data = data;
        }

        public object Data { get; }

        public override object this[string columnName]
        {
            get
            {
                if (string.IsNullOrEmpty(columnName))
                {
                    return Data;
                }

                PropertyDescriptor property = TypeDescriptor.GetProperties(Data)[columnName];
                return property == null ? base[columnName] : property.GetValue(Data);
            }
            set
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(Data)[columnName];
                if (property == null || property.IsReadOnly)
                {
                    base[columnName] = value;
                    return;
                }

                property.SetValue(Data, value);
            }
        }
    }

    public class RowCollection : Collection<Row>
    {
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(Cell cell, Row dataRow, int rowIndex)
        {
            Cell = cell;
            DataRow = dataRow;
            RowIndex = rowIndex;
        }

        public Cell Cell { get; }

        public Row DataRow { get; }

        public int RowIndex { get; }
    }

    public delegate void CellEventHandler(object sender, CellEventArgs e);

    /// <summary>
    /// A list that draws each row with a row template (normal, selected, alternate), fills
    /// rows from a data source or added rows, scrolls by scroll bar or touch drag and reports
    /// clicked cells.
    /// </summary>
    public class AdvancedList : Control
    {
        private readonly RowCollection dataRows = new RowCollection();
        private object dataSource;
        private int activeRowIndex = -1;
        private int firstVisibleRow;
        private ScrollBarBase scrollBar;
        private int scrollbarWidth = 16;
        private Point? dragStart;
        private int dragStartRow;
        private bool dragged;

        public AdvancedList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
            ScrollBar = new Resco.Controls.ScrollBar.VScrollBar();
        }

        public event CellEventHandler CellClick;

        public event EventHandler ActiveRowChanged;

        public TemplateSet Templates { get; } = new TemplateSet();

        public int TemplateIndex { get; set; }

        public int SelectedTemplateIndex { get; set; } = -1;

        public int AlternateTemplateIndex { get; set; } = -1;

        public SelectionMode SelectionMode { get; set; } = SelectionMode.SelectDeselect;

        public bool AutoSelectRow { get; set; } = true;

        public bool TouchScrolling { get; set; }

        public int TouchSensitivity { get; set; } = 8;

        public bool KeyNavigation { get; set; }

        public bool Border { get; set; }

        public BorderStyle BorderStyle { get; set; }

        public Color GridColor { get; set; } = SystemColors.ControlDark;

        public bool GridLines { get; set; }

        public GradientColor GradientBackColor { get; set; }

        public int ScrollbarWidth
        {
            get { return scrollbarWidth; }
            set { scrollbarWidth = value; LayoutScrollBar(); }
        }

        public ScrollBarBase ScrollBar
        {
            get { return scrollBar; }
            set
            {
                if (scrollBar != null)
                {
                    scrollBar.ValueChanged -= OnScrollBarValueChanged;
                    Controls.Remove(scrollBar);
                }

                scrollBar = value;
                if (scrollBar != null)
                {
                    scrollBar.ValueChanged += OnScrollBarValueChanged;
                    Controls.Add(scrollBar);
                }

                LayoutScrollBar();
            }
        }

        public RowCollection DataRows
        {
            get { return dataRows; }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is IBindingList oldList)
                {
                    oldList.ListChanged -= OnDataSourceListChanged;
                }

                dataSource = value;
                if (dataSource is IBindingList newList)
                {
                    newList.ListChanged += OnDataSourceListChanged;
                }

                LoadRows();
            }
        }

        public int ActiveRowIndex
        {
            get { return activeRowIndex; }
            set
            {
                int index = value < 0 || value >= dataRows.Count ? -1 : value;
                if (index == activeRowIndex)
                {
                    return;
                }

                activeRowIndex = index;
                EnsureVisible(index);
                Invalidate();
                OnActiveRowChanged(EventArgs.Empty);
            }
        }

        public Row SelectedRow
        {
            get { return activeRowIndex < 0 ? null : dataRows[activeRowIndex]; }
            set { ActiveRowIndex = value == null ? -1 : dataRows.IndexOf(value); }
        }

        /// <summary>
        /// The cell under a point of the list, or null.
        /// </summary>
        public CellEventArgs GetCellAtPoint(Point point)
        {
            int rowIndex;
            Rectangle rowBounds;
            if (!TryGetRowAt(point.Y, out rowIndex, out rowBounds))
            {
                return null;
            }

            RowTemplate template = TemplateFor(rowIndex);
            if (template == null)
            {
                return null;
            }

            for (int i = template.CellTemplates.Count - 1; i >= 0; i--)
            {
                Cell cell = template.CellTemplates[i];
                Rectangle cellBounds = cell.GetBounds(rowBounds.Size);
                cellBounds.Offset(rowBounds.Location);
                if (cell.Visible && cellBounds.Contains(point))
                {
                    return new CellEventArgs(cell, dataRows[rowIndex], rowIndex);
                }
            }

            return new CellEventArgs(null, dataRows[rowIndex], rowIndex);
        }

        protected virtual void OnActiveRowChanged(EventArgs e)
        {
            ActiveRowChanged?.Invoke(this, e);
        }

        protected virtual void OnCellClick(CellEventArgs e)
        {
            CellClick?.Invoke(this, e);
        }

        private void OnDataSourceListChanged(object sender, ListChangedEventArgs e)
        {
            LoadRows();
        }

        private void LoadRows()
        {
            object selected = (SelectedRow as BoundRow)?.Data;
            dataRows.Clear();
            IList list = dataSource as IList ?? (dataSource as IListSource)?.GetList();
            if (list != null)
            {
                foreach (object item in list)
                {
                    dataRows.Add(new BoundRow(item));
                }
            }

            activeRowIndex = -1;
            if (selected != null)
            {
                for (int i = 0; i < dataRows.Count; i++)
                {
                    if (Equals(((BoundRow)dataRows[i]).Data, selected))
                    {
                        activeRowIndex = i;
                    }
                }
            }

            firstVisibleRow = Math.Max(0, Math.Min(firstVisibleRow, dataRows.Count - 1));
            LayoutScrollBar();
            Invalidate();
        }

        private RowTemplate TemplateFor(int rowIndex)
        {
            int index = TemplateIndex;
            if (rowIndex == activeRowIndex && SelectionMode != SelectionMode.NoSelect && SelectedTemplateIndex >= 0)
            {
                index = SelectedTemplateIndex;
            }
            else if (rowIndex % 2 == 1 && AlternateTemplateIndex >= 0)
            {
                index = AlternateTemplateIndex;
            }

            return index >= 0 && index < Templates.Count ? Templates[index] : null;
        }

        private int RowHeight(int rowIndex)
        {
            RowTemplate template = TemplateFor(rowIndex);
            return Math.Max(1, template == null ? Font.Height + 4 : template.Height);
        }

        private int ContentWidth
        {
            get { return scrollBar != null && scrollBar.Visible ? Math.Max(0, Width - scrollBar.Width) : Width; }
        }

        private bool TryGetRowAt(int y, out int rowIndex, out Rectangle rowBounds)
        {
            int top = 0;
            for (int i = firstVisibleRow; i < dataRows.Count && top < Height; i++)
            {
                int height = RowHeight(i);
                if (y >= top && y < top + height)
                {
                    rowIndex = i;
                    rowBounds = new Rectangle(0, top, ContentWidth, height);
                    return true;
                }

                top += height;
            }

            rowIndex = -1;
            rowBounds = Rectangle.Empty;
            return false;
        }

        private int VisibleRowCount
        {
            get
            {
                int count = 0;
                int top = 0;
                for (int i = firstVisibleRow; i < dataRows.Count && top + RowHeight(i) <= Height; i++)
                {
                    top += RowHeight(i);
                    count++;
                }

                return Math.Max(1, count);
            }
        }

        private void EnsureVisible(int rowIndex)
        {
            if (rowIndex < 0)
            {
                return;
            }

            if (rowIndex < firstVisibleRow)
            {
                SetFirstVisibleRow(rowIndex);
            }
            else if (rowIndex >= firstVisibleRow + VisibleRowCount)
            {
                SetFirstVisibleRow(rowIndex - VisibleRowCount + 1);
            }
        }

        private void SetFirstVisibleRow(int row)
        {
            row = Math.Max(0, Math.Min(row, Math.Max(0, dataRows.Count - 1)));
            if (row == firstVisibleRow)
            {
                return;
            }

            firstVisibleRow = row;
            if (scrollBar != null)
            {
                scrollBar.Value = row;
            }

            Invalidate();
        }

        private void OnScrollBarValueChanged(object sender, EventArgs e)
        {
            SetFirstVisibleRow(scrollBar.Value);
        }

        private void LayoutScrollBar()
        {
            if (scrollBar == null)
            {
                return;
            }

            int total = 0;
            foreach (Row row in dataRows)
            {
                total += RowHeight(dataRows.IndexOf(row));
            }

            scrollBar.Visible = total > Height;
            scrollBar.Bounds = new Rectangle(Width - scrollbarWidth, 0, scrollbarWidth, Height);
            scrollBar.Minimum = 0;
            scrollBar.LargeChange = VisibleRowCount;
            scrollBar.Maximum = Math.Max(0, dataRows.Count - VisibleRowCount);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutScrollBar();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle client = new Rectangle(0, 0, ContentWidth, Height);
            if (GradientBackColor != null)
            {
                GradientBackColor.DrawGradient(g, client);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(brush, client);
                }
            }

            int top = 0;
            for (int i = firstVisibleRow; i < dataRows.Count && top < Height; i++)
            {
                RowTemplate template = TemplateFor(i);
                int height = RowHeight(i);
                var rowBounds = new Rectangle(0, top, client.Width, height);
                if (template != null)
                {
                    if (template.GradientBackColor != null)
                    {
                        template.GradientBackColor.DrawGradient(g, rowBounds);
                    }
                    else if (!template.BackColor.IsEmpty)
                    {
                        using (var brush = new SolidBrush(template.BackColor))
                        {
                            g.FillRectangle(brush, rowBounds);
                        }
                    }

                    foreach (Cell cell in template.CellTemplates)
                    {
                        if (!cell.Visible)
                        {
                            continue;
                        }

                        Rectangle cellBounds = cell.GetBounds(rowBounds.Size);
                        cellBounds.Offset(rowBounds.Location);
                        cell.Draw(g, cellBounds, dataRows[i], template.ForeColor);
                    }
                }

                if (GridLines)
                {
                    using (var pen = new Pen(GridColor))
                    {
                        g.DrawLine(pen, 0, top + height - 1, client.Width, top + height - 1);
                    }
                }

                top += height;
            }

            if (Border)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, BorderStyle == BorderStyle.Fixed3D ? SystemColors.ControlDark : GridColor, ButtonBorderStyle.Solid);
            }

            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragStart = e.Location;
            dragStartRow = firstVisibleRow;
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
            if (!dragged && Math.Abs(delta) < Math.Max(1, TouchSensitivity))
            {
                return;
            }

            dragged = true;
            SetFirstVisibleRow(dragStartRow + delta / RowHeight(Math.Max(0, firstVisibleRow)));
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

            CellEventArgs hit = GetCellAtPoint(e.Location);
            if (hit == null)
            {
                return;
            }

            if (AutoSelectRow && SelectionMode != SelectionMode.NoSelect)
            {
                ActiveRowIndex = SelectionMode == SelectionMode.SelectDeselect && hit.RowIndex == activeRowIndex ? -1 : hit.RowIndex;
            }

            OnCellClick(hit);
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
                ActiveRowIndex = Math.Min(dataRows.Count - 1, activeRowIndex + 1);
            }
            else if (e.KeyCode == Keys.Up)
            {
                ActiveRowIndex = Math.Max(0, activeRowIndex - 1);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && dataSource is IBindingList list)
            {
                list.ListChanged -= OnDataSourceListChanged;
            }

            base.Dispose(disposing);
        }
    }
}
