using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating.Excel
{
  /// <summary>
  /// Excel Query Result
  /// </summary>
  public interface IExcelQueryResult
  {
    /// <summary>
    /// Gets the query result.
    /// </summary>
    /// <param name="queryConfigs">The query configs.</param>
    Dictionary<string, List<object>> GetQueryResult(List<ReportQuery> queryConfigs);
  }
}
