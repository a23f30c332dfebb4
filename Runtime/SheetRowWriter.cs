using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using log4net;
using Peldevio.ApplicationFramework.Tools.Reporting.Generating;

using _Row = DocumentFormat.OpenXml.Spreadsheet.Row;
using Resources = Peldevio.ApplicationFramework.Resources.Texts.TextsCF;

/// <summary>
/// Provides methods for writing values to the rows of a worksheet.
/// </summary>
internal class SheetRowWriter
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="SheetRowWriter" /> class.
    /// </summary>
    /// <param name="worksheetData">The value that holds the contents of a worksheet.</param>
    /// <param name="cellWriter">Writes the values to the cells of the worksheet.</param>
    /// <param name="cellsInWorksheet">Stores the cells of the worksheet.</param>
    public SheetRowWriter(SheetData worksheetData, SheetCellWriter cellWriter, Dictionary<StringValue, Cell> cellsInWorksheet)
    {
        m_worksheetData = worksheetData;
        m_cellWriter = cellWriter;
        m_cellsInWorksheet = cellsInWorksheet;
        m_rowsInWorksheet = new SheetRowNormalizer(worksheetData).GetNormalizedRows();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Writes data to the appropriate worksheet cells.
    /// </summary>
    /// <param name="cell">A cell in the worksheet where data will be written.</param>
    /// <param name="values">The values to write, one per row.</param>
    public void WriteValues(Cell cell, List<object> values)
    {
        try
        {
            var cellReference = CellExtensions.ToCellAddress(cell);

            InsertRows(cellReference, (uint)values.Count);
            AddRows(cellReference, values.Count);
            m_cellWriter.FillRows(cellReference, values);
        }
        catch (Exception exception)
        {
            m_log.Error(exception);
            throw new ReportGenerationFailedException(Resources.GeneratingExcelFileFailedMessage, exception);
        }
    }

    /// <summary>
    /// Gets the <see cref="Row"/> with the specified index, adding new <see cref="Row"/> elements
    /// to the <see cref="SheetData"/> when needed.
    /// </summary>
    /// <param name="rowIndex">Row index of the row.</param>
    /// <returns>The row element.</returns>
    public Row GetOrCreateRow(uint rowIndex)
    {
        Row? row = default;
        var rowPosition = (int)rowIndex - 1;
        while (m_rowsInWorksheet.Count <= rowPosition)
        {
            var newRowIndex = (uint)m_rowsInWorksheet.Count + 1;
            row = new Row() { RowIndex = (UInt32Value)newRowIndex };
            m_worksheetData.AppendChild(row);
            m_rowsInWorksheet.Add(row);
        }

        return m_rowsInWorksheet[rowPosition];
    }

    /// <summary>
    /// Insert a new cell in the worksheet.
    /// </summary>
    /// <param name="row">The <see cref="Row"/> to append the <see cref="Cell"/>.</param>
    /// <param name="cell">Cell to be appended to the <see cref="Row"/>.</param>
    public void InsertCell(Row row, Cell cell)
    {
        Cell? sibling = (from existingCell in row.Elements<Cell>()
                         where CompareCells(existingCell, cell) > 0
                         select existingCell).FirstOrDefault();
        if (sibling is null)
        {
            row.AppendChild(cell);
        }
        else
        {
            row.InsertBefore(cell, sibling);
        }

        m_cellsInWorksheet.Add(cell.CellReference, cell);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Moves the filled cells of the same column below the specified cell down by the specified number of rows.
    /// </summary>
    /// <param name="valueCellReference">Cell reference where to insert the rows.</param>
    /// <param name="rowCount">Number of rows to be inserted.</param>
    private void InsertRows(CellKey valueCellReference, uint rowCount)
    {
        uint rowIndex;
        string referenceOfCellToBeModified;
        var cellsToModify = (from worksheetCells in m_rowsInWorksheet.Skip((int)valueCellReference.RowIndex)
                             from worksheetCell in worksheetCells.Elements<Cell>()
                             where !string.IsNullOrWhiteSpace(worksheetCell.CellValue?.Text) && CellExtensions.ToCellAddress(worksheetCell).SheetName == valueCellReference.SheetName
                             select worksheetCell).ToList();

        if (cellsToModify.Count > 0)
        {
            foreach (var cellToModify in cellsToModify.AsEnumerable().Reverse())
            {
                RemoveCell(cellToModify);

                (rowIndex, referenceOfCellToBeModified) = ComputeShiftedReference(cellToModify, rowCount);

                RemoveCellByReference(referenceOfCellToBeModified);

                MoveCell(cellToModify, rowIndex, referenceOfCellToBeModified);
            }
        }
    }

    /// <summary>
    /// Makes sure that the rows following the specified cell exist.
    /// </summary>
    /// <param name="cellReference">Cell reference of the first written cell.</param>
    /// <param name="rowCount">Number of rows that must follow the row of the cell.</param>
    private void AddRows(CellKey cellReference, int rowCount)
    {
        var nextRowIndex = cellReference.RowIndex + 1;

        while (nextRowIndex <= (long)cellReference.RowIndex + rowCount)
        {
            GetOrCreateRow(nextRowIndex);
            nextRowIndex++;
        }
    }

    /// <summary>
    /// Compares the column names of the specified <see cref="Cell"/> objects.
    /// </summary>
    /// <param name="firstCell">The first <see cref="Cell"/> compared.</param>
    /// <param name="secondCell">The second <see cref="Cell"/> compared.</param>
    /// <returns>
    /// The number less than zero when the <paramref name="firstCell" /> precedes <paramref name="secondCell" />,
    /// zero if the column names are equal, otherwise a number greater than zero.
    /// </returns>
    private static int CompareCells(Cell firstCell, Cell secondCell)
    {
        var firstCellReference = GetColumnName(firstCell.CellReference!.Value);
        var secondCellReference = GetColumnName(secondCell.CellReference!.Value);
        var lengthCompare = firstCellReference.Length.CompareTo(secondCellReference.Length);
        return lengthCompare == 0 ? firstCellReference.CompareTo(secondCellReference, StringComparison.OrdinalIgnoreCase) : lengthCompare;

    }

    /// <summary>
    /// Get a string value of the column name. Example: "B20" to "B".
    /// </summary>
    /// <param name="cellReference">The cell reference value where the column value will be extracted.</param>
    /// <returns>String value of the column name.</returns>
    private static ReadOnlySpan<char> GetColumnName(string cellReference)
    {
        var columnNameArray = 0;
        while (columnNameArray < cellReference.Length && char.IsLetter(cellReference[columnNameArray]))
        {
            columnNameArray++;
        }

        return cellReference.AsSpan(0, columnNameArray);
    }

    /// <summary>
    /// Modify the cell reference of the <paramref name="cellToModify"/>, then insert the <see cref="Cell"/>
    /// on its new row.
    /// </summary>
    /// <param name="cellToModify">Cell to be modified.</param>
    /// <param name="rowIndex">Row index of the cell to be modified.</param>
    /// <param name="referenceOfCellToBeModified">The new cell reference of the cell to be modified.</param>
    private void MoveCell(Cell cellToModify, uint rowIndex, string referenceOfCellToBeModified)
    {
        Row? row;
        cellToModify.CellReference = referenceOfCellToBeModified;
        row = GetOrCreateRow(rowIndex);
        InsertCell(row, cellToModify);
    }

    /// <summary>
    /// Calculates a new cell reference for the cell while shifting the position.
    /// </summary>
    /// <param name="cell">Cell to be updated.</param>
    /// <param name="cellShiftSize">How many rows to shift.</param>
    /// <returns>The new row index and the new cell reference of the cell.</returns>
    private (uint, string) ComputeShiftedReference(Cell cell, uint cellShiftSize)
    {
        var referenceOfCells = CellExtensions.ToCellAddress(cell);
        var rowIndex = referenceOfCells.RowIndex + cellShiftSize;
        var referenceOfCellToBeModified = referenceOfCells.SheetName + rowIndex.ToString();
        return (rowIndex, referenceOfCellToBeModified);
    }

    /// <summary>
    /// Removes the cell from its row and from the stored cells.
    /// </summary>
    /// <param name="cell">Cell to be removed.</param>
    private void RemoveCell(Cell cell)
    {
        cell.Remove();
        m_cellsInWorksheet.Remove(cell.CellReference);
    }

    /// <summary>
    /// Removes the stored cell with the specified cell reference, if any.
    /// </summary>
    /// <param name="cellReference">Cell reference of the cell to be removed.</param>
    private void RemoveCellByReference(string cellReference)
    {
        if (m_cellsInWorksheet.TryGetValue(cellReference, out var cell))
        {
            RemoveCell(cell);
        }
    }

    #endregion

    #region Class data

    private static readonly ILog m_log = LogManager.GetLogger(typeof(SheetRowWriter));
    private readonly SheetData m_worksheetData;
    private readonly SheetCellWriter m_cellWriter;
    private readonly Dictionary<StringValue, Cell> m_cellsInWorksheet;
    private readonly List<_Row> m_rowsInWorksheet;
    #endregion
}
