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
        ImportMode UpdateMode { get; }
        IList<Dictionary<string, string>> ImportedData { get; }
        IList<string> ParametersToImport { get; }
    }
}
