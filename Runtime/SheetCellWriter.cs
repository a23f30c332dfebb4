/*
 * Fills a worksheet from two value maps, one of scalar values and one of lists, both keyed by a
 * cell's inner text. The constructor indexes every referenced cell and keeps the shared-string
 * cells as templates. WriteCells looks up each template's text, writes scalars into the cell
 * itself and passes lists to SheetRowWriter, which receives this writer and the cell dictionary.
 * Values are stored as booleans, numbers, date serials or shared strings. New text is appended to
 * the workbook's shared string table, and sharedStringsIndex serves as its text-to-index cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel;

using CultureInfo = System.Globalization.CultureInfo;

internal class SheetCellWriter
{
    #region Private Fields

    /// <summary>
    /// Cells whose data type is SharedString at construction; only these are used as templates by
    /// WriteCells.
    /// </summary>
    private readonly List<Cell> dataAndFormulaCells;
    /// <summary>
    /// Every cell that has a CellReference, keyed by that reference; FillRows checks here before
    /// creating a cell.
    /// </summary>
    private readonly Dictionary<StringValue, Cell> existingCells;
    /// <summary>
    /// Maps text to its shared string index, held as a string; it must already hold every item of
    /// the table so that the next index equals its count.
    /// </summary>
    private readonly Dictionary<string, string> sharedStringsIndex;
    private readonly StyleIndices styleSet;
    private readonly SheetRowWriter allocator;
    private readonly WorkbookPart workbookPart;
    private readonly Dictionary<string, object> scalarValues;
    private readonly Dictionary<string, List<object>> listValues;
    private static readonly EnumValue<CellValues> NUMBER_CELL_TYPE;
    private static readonly EnumValue<CellValues> BOOLEAN_CELL_TYPE;
    private static readonly EnumValue<CellValues> STRING_CELL_TYPE;

    #endregion Private Fields

    #region Public Constructors

    public SheetCellWriter(SheetData sheetData, WorkbookPart workbookPart, Dictionary<string, object> scalarValues, Dictionary<string, List<object>> listValues, Dictionary<string, string> sharedStringsIndex, StyleIndices styleSet)
    {
        this.sharedStringsIndex = sharedStringsIndex;
        this.styleSet = styleSet;
        this.workbookPart = workbookPart;
        this.scalarValues = scalarValues;
        this.listValues = listValues;
        // Cells without a CellReference are left out of both the template list and the dictionary.
        var cells = sheetData.Descendants<Cell>().Where(c => c.CellReference != null).ToList();
        this.dataAndFormulaCells = cells.Where((Func<Cell, bool>)(cell =>
        {
            CellValues? nullable = cell.DataType?.Value;
            return nullable.HasValue && nullable.GetValueOrDefault() == CellValues.SharedString;
        })).ToList();
        // Must come after dataAndFormulaCells and the value maps are assigned, because the
        // capacity estimate reads all three.
        this.existingCells = this.ConstructExistingCellsDictionary(sheetData, cells);
        // Created last so that it receives the completed dictionary.
        this.allocator = new SheetRowWriter(sheetData, this, this.existingCells);
    }

    #endregion Public Constructors

    #region Public Methods

    public void FillRows(CellKey emitRange, List<object> emitValues)
    {
        // Writes one value per row, going down from emitRange's row: with row 4 and three values,
        // rows 4, 5 and 6 get values 0, 1 and 2. Missing cells are created and existing ones are
        // overwritten in place.
        var newRowIndex = emitRange.RowIndex;
        for (uint i = 0; i < emitValues.Count; ++newRowIndex, ++i)
        {
            var cellRef = new CellKey(emitRange.SheetName, newRowIndex);

            if (!this.existingCells.TryGetValue(cellRef.Reference, out var cell))
            {
                var itemValue = emitValues[(int)i];

                this.AllocateNewCell(itemValue, cellRef);
                continue;
            }

            var emitValue = emitValues[(int)i];
            this.FillExistingCell(cell, emitValue);
        }
    }

    public void WriteCells()
    {
        // Iterates a list built in the constructor, so cells added to the sheet while writing are
        // not visited.
        foreach (var cell in this.dataAndFormulaCells)
        {
            this.InjectDataForCell(cell);
        }
    }

    #endregion Public Methods

    #region Private Methods

    private Dictionary<StringValue, Cell> ConstructExistingCellsDictionary(SheetData sheetData, List<Cell> cells)
    {
        var dict = new Dictionary<StringValue, Cell>(this.EstimateCellCount(cells.Count));
        foreach (var cell in cells)
        {
            // Add throws if two cells share a reference.
            dict.Add(cell.CellReference, cell);
        }

        return dict;
    }

    private int EstimateCellCount(int existing)
    {
        // Capacity guess is existing cells, plus one per scalar, plus the length of each matched
        // list, with 10% headroom: 100 cells, 5 scalars and a 20-item list give (int)(125 * 1.1) =
        // 137.
        var estimate = existing + this.scalarValues.Count;
        foreach (var cell in this.dataAndFormulaCells)
        {
            if (this.listValues.TryGetValue(cell.InnerText, out var listValue))
            {
                estimate += listValue.Count;
            }
        }

        estimate = (int)(estimate * 1.1);
        return estimate;
    }

    private Cell AllocateNewCell(object value, CellKey cellRef)
    {
        // The value is set before the cell is inserted into the row found or created for its row
        // index.
        var newRow = this.allocator.GetOrCreateRow(cellRef.RowIndex);
        var newCell = new Cell
        {
            CellReference = cellRef.Reference
        };

        this.FillExistingCell(newCell, value);
        this.allocator.InsertCell(newRow, newCell);
        return newCell;
    }

    private void InjectDataForCell(Cell cell)
    {
        // A scalar entry wins when both maps have the key, and a cell matching neither keeps its
        // content.
        if (this.scalarValues.TryGetValue(cell.InnerText, out var scalarValue))
        {
            this.FillExistingCell(cell, scalarValue);
        }
        else if (this.listValues.TryGetValue(cell.InnerText, out var listValue))
        {
            this.allocator.WriteValues(cell, listValue);
        }
    }

    private void FillExistingCell(Cell cell, object value)
    {
        if (value is not List<object> listValue)
        {
            this.FillExistingCellSingleValue(cell, value);
            return;
        }

        switch (listValue.Count)
        {
            // An empty or one-item list writes its only element, or null, which becomes empty text
            // through the single-value path.
            case <= 1:
                var firstValue = listValue.FirstOrDefault();
                this.FillExistingCellSingleValue(cell, firstValue);
                break;

            default:
                // Two or more items are joined into one shared string.
                this.FillExistingCellMultipleValue(cell, listValue);
                break;
        }
    }

    private void FillExistingCellMultipleValue(Cell cell, List<object> values)
    {
        // Items are joined with line feeds in invariant culture, so [1, 2.5, "x"] gives
        // "1\n2.5\nx", and null items become empty lines.
        this.FillExistingCellTextValue(cell, string.Join("\n", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))));
    }

    private void FillExistingCellSingleValue(Cell cell, object val)
    {
        switch (val)
        {
            // bool and DateTime are matched before the numeric test. Only the DateTime case sets
            // StyleIndex; the other cases leave the cell's existing style.
            case bool boolVal:
            {
                cell.CellValue = new CellValue(boolVal ? "1" : "0");
                cell.DataType = BOOLEAN_CELL_TYPE;
                break;
            }

            case DateTime dateVal:
            {
                // Stored as the OLE Automation date number and paired with
                // styleSet.DateFormatIndex.
                cell.CellValue = new CellValue(dateVal.ToOADate().ToString(CultureInfo.InvariantCulture));
                cell.DataType = NUMBER_CELL_TYPE;
                cell.StyleIndex = this.styleSet.DateFormatIndex;

                break;
            }

            default:
            {
                if (NumericTypeChecker.IsNumeric(val))
                {
                    // 使用 CultureInfo.InvariantCulture 进行字符串转换
                    cell.CellValue = new CellValue(Convert.ToString(val, CultureInfo.InvariantCulture));
                    cell.DataType = NUMBER_CELL_TYPE;
                    break;
                }

                // Any other value, including null, is stored as its ToString text, with null
                // giving an empty string.
                var text = val?.ToString() ?? string.Empty;
                this.FillExistingCellTextValue(cell, text);

                break;
            }
        }
    }

    private void FillExistingCellTextValue(Cell cell, string value)
    {
        var textValue = this.EnsureSharedStringValue(value);
        cell.DataType = STRING_CELL_TYPE;
        cell.CellValue = new CellValue(textValue);
    }

    private string EnsureSharedStringValue(string text)
    {
        // Reuses the index when the text is already known, so identical texts share one table
        // entry.
        if (this.sharedStringsIndex.TryGetValue(text, out var result))
        {
            return result;
        }

        this.workbookPart.SharedStringTablePart.SharedStringTable.AppendChild(new SharedStringItem(new Text(text)));
        // The new index is the count before insertion, so with 7 known texts the new item gets
        // "7". This holds only while the cache and the table stay in step.
        var newId = this.sharedStringsIndex.Count;
        result = newId.ToString();
        this.sharedStringsIndex[text] = result;
        return result;
    }

    #endregion Private Methods

    static SheetCellWriter()
    {
        // One EnumValue per data type, assigned to every cell that is written.
        NUMBER_CELL_TYPE = new EnumValue<CellValues>(CellValues.Number);
        BOOLEAN_CELL_TYPE = new EnumValue<CellValues>(CellValues.Boolean);
        STRING_CELL_TYPE = new EnumValue<CellValues>(CellValues.SharedString);
    }
}
