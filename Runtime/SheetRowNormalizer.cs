/*
 * Produces the sheet's rows as a list where position i holds the row with index i + 1, creating
 * empty Row elements for gaps and inserting them into the SheetData itself. Existing rows are
 * assumed unique and in ascending RowIndex order.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Collections.Generic;
using System.Linq;

internal class SheetRowNormalizer
{
    private readonly SheetData sheetData;

    public SheetRowNormalizer(SheetData sheetData)
    {
        this.sheetData = sheetData;
    }

    public List<Row> GetNormalizedRows()
    {
        var currentRows = GetCurrentRows();

        if (currentRows.Count == 0)
        {
            return currentRows;
        }

        var lastRowIndex = GetLastRowIndex(currentRows);
        // A highest index equal to the count means rows 1 to n are all present, given unique
        // indices starting at 1.
        if (lastRowIndex == currentRows.Count)
        {
            return currentRows;
        }

        return CreateMissingRows(currentRows, lastRowIndex);
    }

    private List<Row> GetCurrentRows()
    {
        return sheetData.Elements<Row>().ToList();
    }

    private uint GetLastRowIndex(List<Row> rows)
    {
        return rows.Max(r => r.RowIndex).Value;
    }

    private List<Row> CreateMissingRows(List<Row> currentRows, uint lastRowIndex)
    {
        // Sized by the highest index; e.g. rows 1 and 3 give three slots, with a new row 2 created
        // between them.
        DocumentFormat.OpenXml.Spreadsheet.Row[] rows = new DocumentFormat.OpenXml.Spreadsheet.Row[lastRowIndex];
        var currentRowIndex = 0;

        for (uint rowIndex = 1; rowIndex <= lastRowIndex; rowIndex++)
        {
            Row row = GetOrCreateRow(currentRows, ref currentRowIndex, rowIndex);
            rows[row.RowIndex - 1] = row;
        }

        return rows.ToList();
    }

    private Row GetOrCreateRow(List<Row> currentRows, ref int currentRowIndex, uint rowIndex)
    {
        // currentRowIndex walks the existing rows in step with rowIndex and advances only on a
        // match.
        if (currentRowIndex < currentRows.Count && currentRows[currentRowIndex].RowIndex == rowIndex)
        {
            return currentRows[currentRowIndex++];
        }

        Row newRow = new Row { RowIndex = rowIndex };
        InsertRowIfMissing(currentRows, currentRowIndex, newRow);
        return newRow;
    }

    /// <summary>
    /// currentRows is never changed, so the element at currentRowIndex is still the next existing
    /// row, whose index is higher.
    /// </summary>
    private void InsertRowIfMissing(List<Row> currentRows, int currentRowIndex, Row newRow)
    {
        var existingRow = currentRowIndex < currentRows.Count ? currentRows[currentRowIndex] : null;

        // If we're inserting a row with an index that doesn't exist yet
        if (existingRow == null)
        {
            // Simply append it to the end
            sheetData.AppendChild(newRow);
        }
        else
        {
            // Insert before the existing row with higher index
            sheetData.InsertBefore(newRow, existingRow);
        }
    }
}
