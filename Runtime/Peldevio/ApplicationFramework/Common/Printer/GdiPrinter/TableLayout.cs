using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;
using Block = Peldevio.ApplicationFramework.Common.Printer.Document.Block;
using Table = Peldevio.ApplicationFramework.Common.Printer.Document.Table;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    /// <summary>
    /// Represents a table during the layout phase.
    /// </summary>
    public class TableLayout : LayoutElementBase
    {
        private readonly Table m_Model;
        private readonly ColumnWidthCalculator m_ColumnWidthCalculator;
        private IList<IList<ILayoutElement>> m_Cells = new List<IList<ILayoutElement>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TableLayout"/> class for the specified 
        /// table object.
        /// </summary>
        /// <param name="gdiWrapper">The <see cref="IGdiWrapper"/> instance to use for drawing.</param>
        /// <param name="table">The table to be processed during layout.</param>
        public TableLayout(IGdiWrapper gdiWrapper, Table table)
            : base(gdiWrapper)
        {
            m_Model = table;
            // One layout element is built per row and column; every row is expected to hold at
            // least as many cells as there are columns.
            for (int r = 0; r < m_Model.TableRowGroup.Count; r++)
            {
                m_Cells.Add(new List<ILayoutElement>());
                for (int c = 0; c < m_Model.Columns.Count; c++)
                {
                    ILayoutElement cell = BlockLayoutFactory.Create(
                            m_Gdi, m_Model.TableRowGroup[r].Cells[c].Block);
                    m_Cells[r].Add(cell);
                }
            }

            m_ColumnWidthCalculator = new ColumnWidthCalculator(m_Gdi, m_Model.Columns);

            // Only the public constructor copies the table's page-break flag; tables built for
            // carried-over rows set BreakPageBefore themselves where needed.
            BreakPageBefore = m_Model.PageBreakBefore;
        }

        private TableLayout(IGdiWrapper gdiWrapper, Table table, IList<IList<ILayoutElement>> cells)
            : base(gdiWrapper)
        {
            // The given cell layouts are reused as they are, so content already split on an
            // earlier page is not rebuilt from the model.
            m_Cells = cells;
            m_Model = table;
            m_ColumnWidthCalculator = new ColumnWidthCalculator(m_Gdi, m_Model.Columns);
        }

        #region LayoutElementBase Members

        /// <summary>
        /// Determines the area needed for this element, taking the remaining space on the 
        /// current page as parameter.
        /// </summary>
        /// <param name="availableSize">
        /// The available size that is given by the parent elements.
        /// </param>
        /// <returns>The area required by the table.</returns>
        protected override Size Measure(Size availableSize)
        {
            // Column widths are recomputed from the width offered here, so they can differ between
            // Measure and Arrange if the given widths differ.
            IList<int> columnWidths = m_ColumnWidthCalculator.GetColumnWidths(availableSize.Width);

            int height = 0;
            for (int r = 0; r < m_Model.TableRowGroup.Count; r++)
            {
                if (!IsVariableHeightTableRow(m_Model.TableRowGroup[r]))
                {
                    height += GdiHelper.PointsToPixels(m_Gdi, m_Model.TableRowGroup[r].Height);
                }
                else
                {
                    int maxCellHeigt = 0;
                    for (int c = 0; c < m_Cells[r].Count; c++)
                    {
                        // Cells are measured with their column width and unlimited height so each
                        // reports the full height its content needs.
                        Size desiredCellSize = m_Cells[r][c].Measure(
                            new Size(columnWidths[c], int.MaxValue));
                        maxCellHeigt = Math.Max(maxCellHeigt, desiredCellSize.Height);
                    }

                    height += maxCellHeigt;
                }
            }

            // The table always asks for the full available width; only the height depends on the
            // rows.
            return new Size(availableSize.Width, height);
        }

        /// <summary>
        /// Stores the area allocated for this element during the layout and returns the element
        /// to be arranged on the next page, if there is any (if this element didn't fit in
        /// its entirety on the current page).
        /// </summary>
        /// <param name="allocatedRect">
        /// The <see cref="Rectangle"/> that describes the actual area allocated to this 
        /// element during the layout.
        /// </param>
        /// <returns>
        /// The layout element to be arranged on the next page, or <code>null</code> if there 
        /// are no more children.
        /// </returns>
        protected override ILayoutElement Arrange(Rectangle allocatedRect)
        {
            IList<int> columnWidths = m_ColumnWidthCalculator.GetColumnWidths(
                allocatedRect.Right - allocatedRect.Left);

            float accumulatedRowHeight = 0f;
            for (int currentRow = 0; currentRow < m_Cells.Count; currentRow++)
            {
                TableRow row = m_Model.TableRowGroup[currentRow];

                // Directly breaking before tables is the easiest way to handle "PageBreakBefore"
                // for the contained rows. If there are any rows where the "PageBreakBefore" 
                // property is set to "false", they won't be rendered correctly after a row,
                // where the property is set to "true", is encountered (because 
                // the "PageBreakBefore" property of the rows will be ignored).
                if (MustBreakTableBefore(row))
                {
                    return AcceptPageBreak(currentRow, accumulatedRowHeight);
                }

                // Heights are summed in points and only converted to pixels when positioning, so
                // rounding does not pile up from row to row.
                float rowHeight = GetRowHeight(currentRow);

                int rowHeightPixels = GdiHelper.PointsToPixels(m_Gdi, rowHeight);

                Rectangle rowRect = new Rectangle(
                    allocatedRect.X,
                    allocatedRect.Y + GdiHelper.PointsToPixels(m_Gdi, accumulatedRowHeight),
                    allocatedRect.Width,
                    rowHeightPixels);

                // The cumulative height including this row is compared to the allocated height,
                // both in pixels, after converting the point total.
                if (RowDoesntFit(allocatedRect.Height, accumulatedRowHeight + rowHeight))
                {
                    rowRect.Height = allocatedRect.Bottom - rowRect.Y;
                    return LayoutRow(currentRow, columnWidths, rowRect, accumulatedRowHeight);
                }

                // If we are at this point, then the entire row fits in the remaining space on this
                // page; just arrange it's elements.
                LayoutRow(rowRect, currentRow, columnWidths);
                accumulatedRowHeight += rowHeight;

                // Go to next row and run loop again.
            }

            // If there is no remaining element to be arranged on subsequent pages, return null.
            ActualSize = new Size(allocatedRect.Width,
                GdiHelper.PointsToPixels(m_Gdi, accumulatedRowHeight));

            return null;
        }

        private void LayoutRow(Rectangle rowRect, int rowIndex, IList<int> columnWidths)
        {
            int columnX = rowRect.X;

            int availableWidth = 0;
            int columnWidth = 0;
            Rectangle cellRect = new Rectangle();

            for (int columnIndex = 0; columnIndex < m_Model.Columns.Count; columnIndex++)
            {
                TableCell currentCell = m_Model.TableRowGroup[rowIndex].Cells[columnIndex];

                availableWidth = rowRect.Width - (columnX - rowRect.X);
                columnWidth = CalculateWidthForCell(currentCell, columnWidths, columnIndex, availableWidth);

                cellRect = new Rectangle(columnX, rowRect.Y, columnWidth, rowRect.Height);

                m_Cells[rowIndex][columnIndex].Arrange(cellRect);

                // The next column starts after this column's own width, not after the cell width,
                // so a spanning or unclipped cell overlaps its neighbours rather than shifting
                // them.
                columnX += columnWidths[columnIndex];
            }
        }

        private ILayoutElement AcceptPageBreak(int rowIndex, float accumulatedHeight)
        {
            // Clearing the flag on this row's blocks keeps the carried-over table from breaking
            // before the same row again on the next page, which would otherwise never end.
            foreach (Block b in m_Model.TableRowGroup[rowIndex].Cells.Select(cell => cell.Block))
            {
                b.PageBreakBefore = false;
            }

            // Set "PageBreakBefore" for next table to be arranged on subsequent page.
            ILayoutElement nextPageContent = CreateRemainingElement(rowIndex, accumulatedHeight);
            // The carried-over rows must start on a new page even if the parent could fit them in
            // the space left here.
            nextPageContent.BreakPageBefore = true;

            // Return "rest" of table to be arranged on subsequent pages.
            return nextPageContent;
        }

        /// <summary>
        /// Arranges a row. If this row contains cells that need to be broken, the
        /// fitting part of the row will be arranged by this method, and the next
        /// page will contain a new row containing the remainder of the cell contents.
        /// </summary>
        private ILayoutElement LayoutRow(int rowIndex, IList<int> colWidths, Rectangle rowRect, 
            float accumulatedHeight)
        {
            // When rows may not break, the whole row moves to the next page together with all
            // following rows.
            bool allowsPageBreaks = m_Model.AllowRowToBreakAcrossPages;
            if (!allowsPageBreaks)
            {
                return CreateRemainingElement(rowIndex, accumulatedHeight);
            }

            return BreakingLayoutRow(rowIndex, rowRect, colWidths, accumulatedHeight);
        }
    
        /// <summary>
        /// Creates a table containing the remaining elements that don't fit on the current page
        /// and will be arranged on the next page.
        /// </summary>
        /// <param name="rowIndex">Index of the row that didn't fit on the last page.</param>
        /// <param name="accumulatedHeight">Height of the preceding rows or table contents.</param>
        /// <returns>A table element containing the remaining rows and columns.</returns>
        private ILayoutElement CreateRemainingElement(int rowIndex, float accumulatedHeight)
        {
            // Cells of the rows that move to the next page
            var cells = m_Cells.Skip(rowIndex).ToList();
            // Only the rows before rowIndex stay in this table, so Draw paints just what was
            // placed on this page.
            m_Cells = m_Cells.Take(rowIndex).ToList();

            var table = new Table();
            table.Columns.AddRange(m_Model.Columns);
            table.TableRowGroup.AddRange(m_Model.TableRowGroup.Skip(rowIndex));

            var layoutTable = new TableLayout(m_Gdi, table, cells);
            // The used height is that of the rows already placed, converted from points to pixels.
            ActualSize = new Size(DesiredSize.Width,
                GdiHelper.PointsToPixels(m_Gdi, accumulatedHeight));
            return layoutTable;
        }

        /// <summary>
        /// Checks whether the specified row should be separated from its preceding rows.
        /// If any cell in this row is marked with "PageBreakBefore" as true then
        /// true is returned. Otherwise, false is returned.
        /// </summary>
        /// <param name="tableRow">The row to check for the page break property.</param>
        /// <returns>True, if the row should be ripped from its preceding rows, false otherwise.</returns>
        private bool MustBreakTableBefore(TableRow tableRow)
        {
            return tableRow.Cells.Any(x => x.Block.PageBreakBefore);
        }

        /// <summary>
        /// Draws the tables contents.
        /// </summary>
        protected override void Draw()
        {
            foreach (var cell in m_Cells.SelectMany(row => row))
            {
                cell.Draw();
            }
        }

        private float GetRowHeight(int rowIndex)
        {
            TableRow currentRow = m_Model.TableRowGroup[rowIndex];
            if (!IsVariableHeightTableRow(currentRow))
            {
                return currentRow.Height;
            }
            // The requested height for the table row will be calculated based on the cell
            // that is most in need of space (the tallest one).
            return GdiHelper.PixelsToPoints(m_Gdi,
                m_Cells[rowIndex].Max(cell => cell.DesiredSize.Height));
        }

        private bool IsVariableHeightTableRow(TableRow row)
        {
            // A NaN height marks a row that takes its height from its contents; any other value is
            // a fixed height in points.
            return float.IsNaN(row.Height);
        }

        private int CalculateWidthForCell(TableCell cell, IList<int> columnWidths, int columnIndex,
            int availableWidth)
        {
            // A cell that does not clip horizontally gets all the width from its left edge to the
            // row's right edge, so its content may run over the following columns.
            if (!cell.ClipToBoundsX)
            {
                return availableWidth;
            }

            if (cell.ColSpan == 0)
            {
                return columnWidths[columnIndex];
            }

            // A non-zero ColSpan sums ColSpan + 1 column widths from this column on, so ColSpan
            // counts the extra columns covered; e.g. widths 100, 80, 60 with ColSpan 1 at column 0
            // give 180.
            return columnWidths.Skip(columnIndex).Take(cell.ColSpan + 1).Sum();
        }

        private ILayoutElement BreakingLayoutRow(int rowIndex, Rectangle remainingSpace,
            IList<int> columnWidths, float accumulatedHeight)
        {
            Rectangle cellSpace = remainingSpace;
            IList<ILayoutElement> remainingCellsInRow = new List<ILayoutElement>(columnWidths.Count);
            for (int columnIndex = 0; columnIndex < m_Model.Columns.Count; columnIndex++)
            {
                int width = columnWidths[columnIndex];
                cellSpace.Size = new Size(width, remainingSpace.Height);
                // Every column gets an element for the next page; a cell that fitted completely is
                // replaced by an empty paragraph so the carried-over row keeps one element per
                // column.
                ILayoutElement remaining = m_Cells[rowIndex][columnIndex].Arrange(cellSpace)
                    ?? new ParagraphLayout(m_Gdi, new Paragraph(string.Empty));
                remainingCellsInRow.Add(remaining);
                // Cells are placed side by side; each starts at the right edge of the previous
                // one, and all share the full remaining page height.
                cellSpace.X = cellSpace.Right;
            }

            // This row stays in this table with its arranged fitting part, and the carried-over
            // list starts with the cells' remainders followed by the untouched later rows.
            var remainderRowCells = m_Cells.Skip(rowIndex + 1).ToList();
            m_Cells = m_Cells.Take(rowIndex + 1).ToList();
            remainderRowCells.Insert(0, remainingCellsInRow);

            // add remainder cells to new table
            var remainder = new Table();
            remainder.Columns.AddRange(m_Model.Columns);
            // The remainder table repeats the split row's model, so on the next page that row is
            // laid out again, with the remaining cell contents in place of the original ones.
            remainder.TableRowGroup.AddRange(m_Model.TableRowGroup.Skip(rowIndex));

            int alreadyOccypiedHeight = GdiHelper.PointsToPixels(m_Gdi, accumulatedHeight);
            // The split row is taken to fill the whole remaining space below the rows already
            // placed.
            ActualSize = new Size(remainingSpace.Width, alreadyOccypiedHeight + remainingSpace.Height);

            return new TableLayout(m_Gdi, remainder, remainderRowCells);
        }

        /// <summary>
        /// Determines whether the row doesn't fit on the page, that is whether the remaining
        /// vertical space is smaller than the accumulated height including the row.
        /// </summary>
        /// <param name="remainingVerticalSpace">The remaining vertical space on the current page, in pixels.</param>
        /// <param name="accHeight">The accumulated height of the preceding rows and the row itself.</param>
        private bool RowDoesntFit(int remainingVerticalSpace, float accHeight)
        {
            int desiredHeight = GdiHelper.PointsToPixels(m_Gdi, accHeight);

            if (remainingVerticalSpace < desiredHeight)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
