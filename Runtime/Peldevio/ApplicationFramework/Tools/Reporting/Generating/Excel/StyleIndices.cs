using DocumentFormat.OpenXml.Spreadsheet;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel
{
    /// <summary>
    /// Holds the indices of the cell styles used in the spreadsheet.
    /// </summary>
    public class StyleIndices
    {
        #region Properties

        public uint DateFormatIndex { get; set; }

        #endregion

    }
}
