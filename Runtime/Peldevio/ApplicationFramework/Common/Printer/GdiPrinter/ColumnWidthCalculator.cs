/*
 * Divides a table's available pixel width among its columns. Fixed columns take their width in
 * points converted to pixels. Auto columns (NaN width) share equally whatever the fixed total
 * leaves. Widths are handed out left to right from a running remainder: a fixed column is cut down
 * to what remains, and once nothing remains every later column gets 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces.Printer;

namespace Peldevio.ApplicationFramework.Common.Printer.GdiPrinter
{
    public class ColumnWidthCalculator
    {
        private readonly IGdiWrapper m_Gdi;
        private readonly IList<TableColumn> m_Columns;

        public ColumnWidthCalculator(IGdiWrapper gdi, IList<TableColumn> columns)
        {
            m_Columns = columns;
            m_Gdi = gdi;
        }

        public IList<int> GetColumnWidths(int availableWidth)
        {
            int fixedSize = GetSizeOfFixedWithColumns();
            int numberOfAutoTables = m_Columns.Count(IsAutoColumn);
            // This share is computed once from all fixed widths, before any column is assigned.
            int sizeOfAutoTables = CalculateSizeOfAutoColumns(availableWidth, fixedSize, numberOfAutoTables);
            var widths = new List<int>();
            int remaining = availableWidth;

            foreach (var tableColumn in m_Columns)
            {
                int colWidth = GetWidthWithFallbacks(tableColumn, sizeOfAutoTables, remaining);
                widths.Add(colWidth);
                
                remaining = remaining - colWidth;
            }

            return widths;
        }

        private int GetWidthWithFallbacks(TableColumn tableColumn, int sizeOfAutoColumns, int remaining)
        {
            // The checks run in order: zero remainder, then the auto share, then the fixed width
            // cut to the remainder. For example, 300 pixels with fixed columns of 250 and 100
            // gives 250 and 50.
            if (remaining <= 0) // if we are at zero we can't do anything
            {
                return 0;
            }

            if (IsAutoColumn(tableColumn))
            {
                return sizeOfAutoColumns;
            }

            int result = GdiHelper.PointsToPixels(m_Gdi, tableColumn.Width);

            if (result > remaining)
            {
                return remaining;
            }

            return result;
        }

        private bool IsAutoColumn(TableColumn tableColumn)
        {
            // A NaN width is what marks a column as auto-sized.
            return Single.IsNaN(tableColumn.Width);
        }

        private int CalculateSizeOfAutoColumns(int availableWidth, int fixedSized, int numberOfAutoColumns)
        {
            if (numberOfAutoColumns == 0)
            {
                return 0;
            }
            // Integer division drops the remainder: 600 wide with 200 fixed and three auto columns
            // gives 133 each, leaving 1 pixel unused. If the fixed widths exceed the available
            // width, the share is clamped to 0.
            return System.Math.Max((availableWidth - fixedSized) / numberOfAutoColumns, 0);
        }

        private int GetSizeOfFixedWithColumns()
        {
            return m_Columns.Sum(GetFixedWidth);
        }

        private int GetFixedWidth(TableColumn c)
        {
            if (IsAutoColumn(c))
            {
                return 0;
            }

            return GdiHelper.PointsToPixels(m_Gdi, c.Width);
        }
    }
}
