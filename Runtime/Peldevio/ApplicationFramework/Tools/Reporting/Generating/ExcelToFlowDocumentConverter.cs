/*
 * Converts every sheet of an XlsFile workbook into a FlowDocument, adding one Table for each sheet
 * that holds at least one value. Convert takes page margins and orientation from the workbook's
 * print settings once, then makes each sheet active in turn, because the cell, row and column
 * lookups used afterwards read the active sheet. Each sheet's cells go into a row-by-column grid
 * that drives the table's columns, rows and cells. Each cell's formatted text becomes spans
 * carrying its font, with rich-text runs split into separate spans.
 */
using FlexCelStub.Core;
using FlexCelStub.XlsAdapter;
using Peldevio.ApplicationFramework.Common.Printer.Document;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Thickness = Peldevio.ApplicationFramework.Interfaces.Printer.Thickness;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    public class ExcelToFlowDocumentConverter
    {
        private const float InchToPointRatio = 72f;

        public FlowDocument Convert(XlsFile workbook)
        {
            // Margins and orientation are read before the loop, so they come from whichever sheet
            // is active at this point.
            FlowDocument flowDocument = CreateFlowDocument(workbook);

            for (var sheet = 1; sheet <= workbook.SheetCount; sheet++)
            {
                workbook.ActiveSheet = sheet;
                AddSheetToFlowDocument(workbook, flowDocument);
            }

            return flowDocument;
        }

        private FlowDocument CreateFlowDocument(XlsFile workbook)
        {
            var document = new FlowDocument();
            TXlsMargins margins = workbook.GetPrintMargins();
            // Margins are multiplied by 72, so 0.75 becomes 54.
            document.PageMargins = new Thickness(
                (float)margins.Left * InchToPointRatio, (float)margins.Top * InchToPointRatio, (float)margins.Right * InchToPointRatio, (float)margins.Bottom * InchToPointRatio);

            document.PageOrientation = IsPortrait(workbook) ? OrientationType.Portrait : OrientationType.Landscape;

            return document;
        }

        private bool IsPortrait(XlsFile workbook)
        {
            // A cleared Orientation flag is treated as portrait and a set flag as landscape.
            return (workbook.PrintOptions & TPrintOptions.Orientation) == 0;
        }

        private void AddSheetToFlowDocument(XlsFile workbook, FlowDocument flowDocument)
        {
            // Skipping sheets with no values also protects CreateCellGrid, whose Max calls throw
            // on an empty sequence.
            if (!workbook.Any(t => t.Value != null))
                return;

            var cellGrid = CreateCellGrid(workbook);

            Table table = CreateTable(cellGrid, workbook);
            for (var i = 0; i <= cellGrid.GetUpperBound(0); i++)
            {
                TableRow row = CreateRow(workbook, cellGrid, i);

                // The grid is zero-based and workbook rows are 1-based, hence i + 1.
                int rowHeight = workbook.GetRowHeight(i + 1, true);
                // The divisor is dpi * 100 / 72, the same as in GetColumnWidth; at 96 dpi it is
                // 133.33, so a height of 400 gives 3.0.
                double rowHeightInInch = rowHeight / (workbook.GetCanvasDpiY() * 100 / 72.0);

                row.Height = (float)rowHeightInInch;

                table.TableRowGroup.Add(row);
            }
            flowDocument.Blocks.Add(table);
        }

        private TableRow CreateRow(XlsFile workbook, CellValue[,] cellGrid, int rowIndex)
        {
            TableRow row = new TableRow();
            for (var columnIndex = 0; columnIndex <= cellGrid.GetUpperBound(1); columnIndex++)
            {
                // AddCell adds a TableCell for every grid slot, even an empty one, so row.Cells[n]
                // always matches grid column n as MergeEmptyCells expects.
                AddCell(cellGrid, rowIndex, columnIndex, row, workbook);
            }

            //Since there are empty cells in the cellGrid, this will map Columns cells to one TableCell
            MergeEmptyCells(row, GetNonEmptyCells(cellGrid, rowIndex).ToArray(), workbook);

            return row;
        }

        private IEnumerable<T> GetNonEmptyCells<T>(T[,] cellGrid, int rowIndex)
        {
            // Every entry of the row is yielded, nulls included, so the resulting array stays
            // aligned with the column indexes.
            for (var columnIndex = 0; columnIndex <= cellGrid.GetUpperBound(1); columnIndex++)
            {
                yield return cellGrid[rowIndex, columnIndex];
            }
        }
        
        private void MergeEmptyCells(TableRow rowToMerge, CellValue[] row, XlsFile workbook)
        {
            var cellsToMerge = 0;
            // Scans right to left, counting the empty slots that follow each cell; for [A, null,
            // null, B], B finds a count of 0, the two nulls raise it to 2, and A gets ColSpan 2.
            for (var columnIndex = row.Length - 1; columnIndex >= 0; columnIndex--)
            {
                if (row[columnIndex] == null)
                {
                    cellsToMerge++;
                    continue;
                }

                if (row[columnIndex].Value != null)
                {
                    if (GetTextWrapping(row[columnIndex], workbook) == TextWrapping.Wrap)
                    {
                        // Empty slots to the right of a wrapping cell are dropped, so no cell
                        // further left can extend across them.
                        cellsToMerge = 0;    //don't merge the cells if there is one cell with Wrap
                    }
                    else if (cellsToMerge > 0)
                    {
                        rowToMerge.Cells[columnIndex].ColSpan = cellsToMerge;
                        cellsToMerge = 0;
                    }
                }
                else
                {
                    cellsToMerge++;
                }
            }
        }

        private void AddCell(CellValue[,] cellGrid, int rowIndex, int columnIndex, TableRow row, XlsFile workbook)
        {
            Paragraph paragraph;
            TableCell tableCell;

            CellValue cellValue = cellGrid[rowIndex, columnIndex];

            paragraph = new Paragraph();
            tableCell = new TableCell(paragraph);
            row.Cells.Add(tableCell);

            // An empty slot still keeps its blank TableCell for index alignment.
            if (cellValue == null)
            {
                return;
            }

            bool isLastColumn = cellGrid.GetUpperBound(1) == columnIndex;
            // Only a non-wrapping cell in the last grid column has horizontal clipping turned off,
            // letting its text run past the table's right edge.
            bool disableClipping = isLastColumn && GetTextWrapping(cellValue, workbook) == TextWrapping.NoWrap;
            if (disableClipping)
            {
                tableCell.ClipToBoundsX = false;
            }

            paragraph.TextWrapping = GetTextWrapping(cellValue, workbook);
            foreach (Span span in GetText(cellValue, workbook))
                paragraph.Inline.Add(span);

            // Set on each cell's paragraph, never for the first grid row; unlike the row-height
            // lookup, the zero-based index is passed without adding 1.
            paragraph.PageBreakBefore = rowIndex > 0 && workbook.HasHPageBreak(rowIndex);
        }

        private TextWrapping GetTextWrapping(CellValue cellValue, XlsFile workbook)
        {
            TFlxFormat format = GetFormat(workbook, cellValue);
            return format.WrapText ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        private CellValue[,] CreateCellGrid(XlsFile workbook)
        {
            // Only cells with a value are kept, so both grid dimensions come from the highest used
            // row and column, counted from A1. Any leading empty rows or columns become null
            // slots.
            var cellValues = workbook.Where(t => t.Value != null).ToList();   //One cell can have more than one CellValue objects
            var nRows = cellValues.Max(c => c.Row);
            var nColumns = cellValues.Max(c => c.Col);

            var result = new CellValue[nRows, nColumns];

            foreach (CellValue cellValue in cellValues)
            {
                // Converts 1-based workbook positions to 0-based indexes; when two entries share a
                // position, the later one overwrites the earlier.
                result[cellValue.Row - 1, cellValue.Col - 1] = cellValue;
            }

            return result;
        }

        private Table CreateTable(CellValue[,] cellGrid, XlsFile workbook)
        {
            var table = new Table();

            Action<int> addColumn = i =>
            {
                float width = (float)GetColumnWidth(workbook, i);
                table.Columns.Add(new TableColumn { Width = width });
            };

            // Adds one column per grid column, passing 1-based column numbers to GetColumnWidth.
            IterateCellGridRows(cellGrid, addColumn);

            // Every sheet other than the first starts on a new page.
            table.PageBreakBefore = workbook.ActiveSheet != 1;

            return table;
        }

        /// <summary>
        /// Convert from Xls (unit of Twips) to WPF/PeldevioFlow (unit of DIP)
        /// </summary>
        /// <returns>The width of the specified column in Inch</returns>
        private double GetColumnWidth(XlsFile workbook, int columnIndex)
        {
            int xlsColumnWidth = workbook.GetColWidth(columnIndex);
            // At 96 dpi the divisor is 133.33, so a stored width of 2560 gives 19.2.
            double columnWidthInInch = xlsColumnWidth / (workbook.GetCanvasDpiX() * 100 / 72.0);
            return columnWidthInInch;
        }

        private IEnumerable<Span> GetText(CellValue cellValue, XlsFile workbook)
        {
            TFlxFormat format = GetFormat(workbook, cellValue);
            TRichString stringFromCell = workbook.GetStringFromCell(cellValue.Row, cellValue.Col);

            string text = GetString(cellValue, format);

            // Without rich-text runs, the whole formatted string becomes one span in the cell
            // format's font.
            if (stringFromCell.RTFRunCount == 0)
            {
                TFlxFont font = format.Font;

                yield return CreateSpan(text, font);
                yield break;
            }

            // Text before the first run uses the cell font, and each run's font applies from its
            // FirstChar to the next run. For "Hello World" with one run at 6, this gives "Hello "
            // in the cell font and "World" in the run font.
            var previousIndex = 0;
            TFlxFont runFont = format.Font;
            for (var i = 0; i < stringFromCell.RTFRunCount; )
            {
                TRTFRun rtfRun = stringFromCell.RTFRun(i);
                text = GetString(cellValue, format).Substring(previousIndex, rtfRun.FirstChar - previousIndex);

                yield return CreateSpan(text, runFont);

                runFont = workbook.GetFont(rtfRun.FontIndex);
                previousIndex = rtfRun.FirstChar;
                i++;
            }

            // The tail after the last run is cut from the raw value's ToString rather than from
            // the formatted string.
            text = cellValue.Value.ToString().Substring(previousIndex);
            yield return CreateSpan(text, runFont);
        }

        private string GetString(CellValue cellValue, TFlxFormat format)
        {
            if (cellValue.Value == null)
                return string.Empty;

            var color = System.Drawing.Color.Empty;
            // Applies the cell's number format; the color and the two out flags are discarded.
            var text = StringFormatter.Format(cellValue.Value, format.Format, ref color, null, out bool t, out bool d);
            return text.ToString();
        }

        private TFlxFormat GetFormat(XlsFile workbook, CellValue cellValue)
        {
            int formatIndex = workbook.GetCellFormat(cellValue.Row, cellValue.Col);
            return workbook.GetFormat(formatIndex);
        }

        private Span CreateSpan(string text, TFlxFont font)
        {
            var result = new Span(text);

            // Weights follow the usual 700 for bold and 400 for normal.
            result.Font.Weight = IsBold(font) ? 700 : 400;
            result.Font.Italic = IsFontStyle(font, TFlxFontStyles.Italic);
            result.Font.FontFamiliy = font.Name;
            // Size20 holds twentieths of a point, so 220 becomes 11.
            result.Font.Size = font.Size20 / 20.0F;
            result.Font.Superscript = IsFontStyle(font, TFlxFontStyles.Superscript);
            result.Font.Subscript = IsFontStyle(font, TFlxFontStyles.Subscript);
            result.Font.StrikeOut = IsFontStyle(font, TFlxFontStyles.StrikeOut);
            // Only single underline is carried over; any other underline style gives no underline.
            result.Font.Underline = font.Underline == TFlxUnderline.Single;

            result.Font.Color = GetColor(font.Color);
            return result;
        }

        private System.Drawing.Color GetColor(TExcelColor color)
        {
            // Any color type other than RGB falls back to black.
            if (color.ColorType == TColorType.RGB)
                return System.Drawing.Color.FromArgb(color.RGB);

            return System.Drawing.Color.Black;
        }

        private bool IsBold(TFlxFont font)
        {
            if (IsFontStyle(font, TFlxFontStyles.Bold))
                return true;

            return false;
        }

        private bool IsFontStyle(TFlxFont font, TFlxFontStyles fontStyle)
        {
            // True only when every bit of fontStyle is set.
            return (font.Style & fontStyle) == fontStyle;
        }

        private void IterateCellGridRows(CellValue[,] grid, Action<int> actionOnItem)
        {
            // Walks dimension 1, the columns, and passes 1-based column numbers to the action.
            var upperbound = grid.GetUpperBound(1);
            for (var i = 0; i <= upperbound; i++)
            {
                actionOnItem(i + 1);
            }
        }
    }
}
