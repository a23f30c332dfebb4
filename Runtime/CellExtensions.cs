/*
 * Splits a cell's reference into its leading letters and the number after them, for example "B12"
 * gives "B" and 12. uint.Parse throws if no digits follow the letters.
 */
using System;
using DocumentFormat.OpenXml.Spreadsheet;

internal static class CellExtensions
{
    internal static CellKey ToCellAddress(this Cell cell)
    {
        var (columnName, columnIndex) = GetColumnAddressParts(cell.CellReference);
        return new CellKey(columnName, columnIndex, cell.CellReference);
    }

    private static (string columnName, uint columnIndex) GetColumnAddressParts(string cellAddress)
    {
        int pos = 0;
        while (pos < cellAddress.Length && char.IsLetter(cellAddress[pos])) pos++;

        string colRef = cellAddress.Substring(0, pos);
        uint colNum = uint.Parse(cellAddress.Substring(pos));
        return (colRef, colNum);
    }
}
