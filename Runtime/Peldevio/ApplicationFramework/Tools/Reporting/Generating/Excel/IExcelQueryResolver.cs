using DocumentFormat.OpenXml.Packaging;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel
{
  /// <summary>
  /// Interface for IExcelQueryResolver
  /// </summary>
  public interface IExcelQueryResolver
  {
    /// <summary>
    /// Gets the resolved queries.
    /// </summary>
    /// <param name="workbookPart">The workbook part.</param>
    Dictionary<string, List<object>> GetResolvedQueries(WorkbookPart workbookPart);
  }
}
