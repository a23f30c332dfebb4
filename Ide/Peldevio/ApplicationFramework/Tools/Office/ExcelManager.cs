using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Office
{
  /// <summary>
  /// Excel handler
  /// </summary>
  public class ExcelManager : IExcelManager, IDisposable
  {

    #region Constants

    private const string Tab = "\t";

    private const string Comma = @"""";

    #endregion


    #region Fields

    /// <summary>
    /// Indicate whether the instance has been disposed
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Excel document
    /// </summary>
    private SpreadsheetDocument _excelDocument;

    #endregion


    #region Implementation of IExcelManager

    /// <summary>
    /// Create excel file
    /// </summary>
    /// <param name="fileName">Specify the excel file path</param>
    protected virtual void Create(string fileName)
    {
      Assert.IsNotNullOrEmpty(fileName, nameof(fileName));

      // The package is created without AutoSave, so changes persist only when Save is called.
      _excelDocument = SpreadsheetDocument.Create(fileName, SpreadsheetDocumentType.Workbook, false);
    }

    /// <summary>
    /// Open an exist excelfile
    /// </summary>
    /// <param name="fileName">Specify the excel file path</param>
    protected virtual void Open(string fileName)
    {
      Assert.IsNotNullOrEmpty(fileName, nameof(fileName));

      // AutoSave is off, so edits reach the file only through an explicit Save.
      _excelDocument = SpreadsheetDocument.Open(fileName, true, new OpenSettings { AutoSave = false });
    }

    /// <summary>
    /// Close the excel document
    /// </summary>
    protected virtual void Close()
    {
      // Close may be called more than once or before Create or Open; the reference is cleared so
      // later calls see no document.
      _excelDocument?.Dispose();

      _excelDocument = null;
    }

    /// <summary>
    /// Save the changes in excel document into excel file
    /// </summary>
    protected virtual void Save()
    {
      Assert.IsNotNull(_excelDocument, nameof(_excelDocument));

      _excelDocument.Save();
    }

    /// <summary>
    /// Write values into excel
    /// </summary>
    /// <param name="values">Content</param>
    protected virtual void WriteValues(List<List<string>> values)
    {
      Assert.IsNotNull(_excelDocument, nameof(_excelDocument));

      // A null or empty list returns before any part is created, so the document gets no workbook
      // or sheet.
      if (values == null || !values.Any())
      {
        return;
      }

      var sheetData = GetSheetData();

      // Row indices continue after the highest existing row, so appended rows follow any rows
      // already in the sheet.
      var index = (int)sheetData.Elements<Row>().Select(r => r.RowIndex?.Value ?? 0u).DefaultIfEmpty(0u).Max() + 1;

      foreach (var rowData in values)
      {
        sheetData.Append(RowUtility.CreateRowFromStringList(index++, rowData));
      }
    }

    /// <summary>
    /// Read values from excel when first row is column header
    /// </summary>
    /// <returns>Row data</returns>
    protected virtual string[] ReadValues()
    {
      Assert.IsNotNull(_excelDocument, nameof(_excelDocument));

      var sharedString = GetSharedStringTable(_excelDocument.WorkbookPart);

      var sheetData = GetSheetData(_excelDocument.WorkbookPart);

      // An empty sheet, or a first row with no cells, yields an empty array instead of failing
      // when the column count is taken.
      if (sheetData?.Elements<Row>()?.FirstOrDefault()?.Elements<Cell>()?.Any() != true)
      {
        return Array.Empty<string>();
      }

      // Column count
      var columnCount = RowUtility.ResolveExcelColumnNameIntoColumnIndex(sheetData.Elements<Row>().First().Elements<Cell>().Last().CellReference) + 1;

      return sheetData.Elements<Row>().Select(row => ReadOneRow(sharedString, row, columnCount)).ToArray();
    }

    /// <summary>
    /// Get first row column values
    /// </summary>
    /// <returns>Row data</returns>
    protected virtual string[] GetFirstRowColumnValues()
    {
      Assert.IsNotNull(_excelDocument, nameof(_excelDocument));

      var sheetData = GetSheetData(_excelDocument.WorkbookPart);

      var sharedString = GetSharedStringTable(_excelDocument.WorkbookPart);

      var firstRow = sheetData?.Elements<Row>()?.FirstOrDefault();

      // Values come back in cell order with no padding, so a header with gaps returns fewer values
      // than its column count.
      return firstRow == null ? Array.Empty<string>() : firstRow.Elements<Cell>().Select(a => GetCellValue(a, sharedString)).ToArray();
    }

    void IExcelManager.Create(string fileName) => Create(fileName);

    void IExcelManager.Open(string fileName) => Open(fileName);

    void IExcelManager.Close() => Close();

    void IExcelManager.Save() => Save();

    void IExcelManager.WriteValues(List<List<string>> values) => WriteValues(values);

    string[] IExcelManager.ReadValues() => ReadValues();

    string[] IExcelManager.GetFirstRowColumnValues() => GetFirstRowColumnValues();

    #endregion


    #region Implementation of IDisposable

    void IDisposable.Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
    }

    #endregion


    #region Support Methods

    /// <summary>
    /// Shared string table
    /// </summary>
    /// <param name="part">Workbook part</param>
    /// <returns>Shared string table</returns>
    private static SharedStringTable GetSharedStringTable(WorkbookPart part) => part?.GetPartsOfType<SharedStringTablePart>()?.FirstOrDefault()?.SharedStringTable;

    /// <summary>
    /// Get SheetData instance
    /// </summary>
    /// <param name="part">Workbook part</param>
    /// <returns>SheetData instance</returns>
    private static SheetData GetSheetData(WorkbookPart part) => part?.WorksheetParts?.FirstOrDefault()?.Worksheet?.GetFirstChild<SheetData>();

    /// <summary>
    /// Read one row
    /// </summary>
    /// <param name="sharedString">Shared string table</param>
    /// <param name="row">Row</param>
    /// <param name="columnCount">Column count</param>
    /// <returns>Row data</returns>
    private static string ReadOneRow(SharedStringTable sharedString, Row row, int columnCount)
    {
      // Each row is padded or cut to the header's column count, so a missing cell reads as an
      // empty string; the row index decides whether values are quoted.
      string[] columns = Enumerable.Range(0, columnCount).Select(index => RowUtility.GetOrCreateCell(index, row)).Select(a => GetCellValue(a, sharedString, row.RowIndex)).ToArray();

      return string.Join(Tab, columns);
    }

    /// <summary>
    /// Retrieve string value from cell
    /// </summary>
    /// <param name="cell">Cell</param>
    /// <param name="sharedString">Shared string table</param>
    /// <param name="complexValue">A determine value that whether the retrieved value needs to use quotation marks</param>
    /// <returns>String value</returns>
    private static string GetCellValue(Cell cell, SharedStringTable sharedString, UInt32Value complexValue)
    {
      var value = GetCellValue(cell, sharedString);

      // Only rows with index above 1 are quoted, so the header row comes back bare and every data
      // row value, including an empty one, is wrapped in quote marks.
      return complexValue > 1 ? Comma + value + Comma : value;
    }

    /// <summary>
    /// Retrieve string value from cell
    /// </summary>
    /// <param name="cell">Cell</param>
    /// <param name="sharedString">Shared string table</param>
    /// <returns>String value</returns>
    private static string GetCellValue(Cell cell, SharedStringTable sharedString)
    {
      if (cell?.CellValue == null)
      {
        return string.Empty;
      }

      if ((cell.DataType != null) && (cell.DataType.Value == CellValues.SharedString))
      {
        // A shared-string cell holds an index into the table rather than the text; with no table
        // the raw index text is returned. The index must parse as an integer.
        return sharedString?.ElementAt(int.Parse(cell.CellValue.Text))?.InnerText ?? cell.CellValue.Text;
      }

      return cell.CellValue.Text;
    }

    /// <summary>
    /// Create worksheet part
    /// </summary>
    /// <param name="workbookPart">Workbook part</param>
    /// <param name="worksheetPart">Worksheet part</param>
    private static Sheet CreateWorksheet(WorkbookPart workbookPart, WorksheetPart worksheetPart) => new Sheet
    {
      Id = workbookPart.GetIdOfPart(worksheetPart),
      SheetId = 1,
      Name = @"DataResult"
    };

    /// <summary>
    /// Get SheetData object
    /// </summary>
    private SheetData GetSheetData()
    {
      var workbookPart = _excelDocument.WorkbookPart ?? _excelDocument.AddWorkbookPart();

      var worksheetPart = workbookPart.WorksheetParts.FirstOrDefault() ?? workbookPart.AddNewPart<WorksheetPart>();

      // A newly added worksheet part has no worksheet yet; without this the SheetData lookup below
      // would fail.
      worksheetPart.Worksheet ??= new Worksheet(new SheetData());

      var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();

      workbookPart.Workbook ??= new Workbook();

      workbookPart.Workbook.Sheets ??= new Sheets();

      // A sheet entry is only added when the workbook has none, which ties the first worksheet
      // part to the name "DataResult" with sheet id 1.
      if (!workbookPart.Workbook.Sheets.Any())
      {
        workbookPart.Workbook.Sheets.Append(CreateWorksheet(workbookPart, worksheetPart));
      }

      return sheetData;
    }

    /// <summary>
    /// Disposes the resource correctly
    /// </summary>
    /// <param name="disposing">Determines whether release managed resource</param>
    protected virtual void Dispose(bool disposing)
    {
      // Repeated Dispose calls do nothing after the first.
      if (_disposed)
      {
        return;
      }

      if (disposing)
      {
        _excelDocument?.Dispose();

        _excelDocument = null;
      }

      _disposed = true;
    }

    #endregion
  }
}
