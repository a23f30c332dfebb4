/*
 * Identifies a cell by a sheet name and a row index, plus a reference value that is either
 * supplied or formed by appending the row number to the sheet name.
 */
using DocumentFormat.OpenXml;

internal class CellKey
{
    #region Public Constructors

    /// <summary>
    /// Forms the reference by plain concatenation, so sheet name "C" and row 12 give "C12".
    /// </summary>
    internal CellKey(string sheetName, uint rowIndex) : this(sheetName, rowIndex, sheetName + rowIndex.ToString())
    {
    }

    internal CellKey(string sheetName, uint rowIndex, StringValue cellIndex)
    {
        this.sheetName = sheetName;
        this.rowIndex = rowIndex;
        this.cellIndex = cellIndex;
    }

    #endregion Public Constructors

    #region Internal Properties

    internal string SheetName { get => sheetName; }

    internal uint RowIndex { get => rowIndex; }

    internal StringValue Reference { get => cellIndex; }

    #endregion Internal Properties

    #region Private Fields

    private readonly string sheetName;
    private readonly uint rowIndex;
    private readonly StringValue cellIndex;

    #endregion Private Fields
}
