using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ImportViewProvider implements; the members its callers use.
    /// </summary>
    public interface IImportViewProvider
    {
        string Title { get; }
        bool SupportsSaveMapping { get; }
        IImportSettings ImportSettings { get; }
        ImportMode UpdateMode { get; set; }
        IList<Dictionary<string, string>> ImportedData { get; set; }
        IList<string> ParametersToImport { get; set; }
    }
}
